namespace TimesheetTracker
{
    public partial class HomePageUC
    {
        partial void ShowMenuPage()
        {
            if (App.IsManager)
            {
                App.MainFrame.Navigate(new MenuPageUC());
            }
            else
            {
                App.MainFrame.Navigate(new PersonalMenuPageUC());
            }
        }
    }
}
