/*
 * One clock row of a report's detail: dates (Unix seconds), overtime flag, duration (seconds),
 * rate and the salary it earned.
 */
namespace RalreLor
{
    public class ReportDetail
    {
        public int No { get; set; }
        public double CheckInDate { get; set; }
        public double CheckOutDate { get; set; }
        public bool IsOvertime { get; set; }
        public int Duration { get; set; }
        public double HrsRate { get; set; }
        public float Salary { get; set; }
    }
}
