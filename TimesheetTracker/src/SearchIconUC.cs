namespace TimesheetTracker
{
    /// <summary>
    /// The owner type under which SearchTextBoxUC registers its Tap event.
    /// </summary>
    public class SearchIconUC
    {
    }
}
