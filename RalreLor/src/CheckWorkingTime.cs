/*
 * A clock row matched to one working shift: the shift's open and close times (seconds after
 * midnight) and the seconds worked inside it.
 */
namespace RalreLor
{
    public class CheckWorkingTime
    {
        public int CheckID { get; set; }
        public int WorkingShift { get; set; }
        public double OpenTime { get; set; }
        public double CloseTime { get; set; }
        public double Duration { get; set; }
    }
}
