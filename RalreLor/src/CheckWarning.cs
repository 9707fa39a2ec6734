/*
 * A warning on a matched working shift (come_in_late, leave_early, come_back, come_away) with its
 * value in seconds, and the employee and display texts the warnings page fills in.
 */
namespace RalreLor
{
    public class CheckWarning
    {
        public int CheckWarningID { get; set; }
        public int CheckWorkingTimeID { get; set; }
        public string Warning { get; set; }
        public string Value { get; set; }
        public string Note { get; set; }
        public double ViolationDate { get; set; }
        public string Action { get; set; }
        public double ActionDate { get; set; }
        public bool IsViolation { get; set; }
        public int UserID { get; set; }
        public string Username { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string DurationWarning { get; set; }
        public string WorkingShift { get; set; }
        public string ActionTime { get; set; }
        public string ActionTimeValue { get; set; }
    }
}
