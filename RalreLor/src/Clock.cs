/*
 * One clock-in/clock-out row with its employee's names. Dates are Unix seconds (0 = not clocked
 * out), Duration whole seconds. The check-out brush exists in the Windows build only.
 */
namespace RalreLor
{
    public class Clock
    {
        public int CheckID { get; set; }
        public int UserID { get; set; }
        public string Username { get; set; }
        public string Code { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public double CheckInDate { get; set; }
        public double CheckOutDate { get; set; }
        public double Duration { get; set; }
        public double HrsRate { get; set; }
        public bool IsOvertime { get; set; }
        public string CheckInNote { get; set; }
        public string CheckOutNote { get; set; }
        public string WorkingShift { get; set; }
#if WINDOWS
        public System.Windows.Media.SolidColorBrush CheckOutSolidColorBrush { get; set; }
#endif
    }
}
