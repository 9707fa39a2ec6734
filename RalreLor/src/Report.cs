/*
 * One employee's line of the report: names, total duration (seconds), salary and the forgotten
 * clock-out label. Every property raises its change notice.
 */
using TimesheetTracker;

namespace RalreLor
{
    /// <summary>
    /// All properties follow the SetValue pattern with their backing fields by ref.
    /// </summary>
    public class Report : PropertyChangedBase
    {
        #region Report - Properties
        private int _UserID;
        public int UserID { get { return _UserID; } set { SetValue(ref _UserID, value); } }
        private string _Username;
        public string Username { get { return _Username; } set { SetValue(ref _Username, value); } }
        private string _Code;
        public string Code { get { return _Code; } set { SetValue(ref _Code, value); } }
        private string _FirstName;
        public string FirstName { get { return _FirstName; } set { SetValue(ref _FirstName, value); } }
        private string _LastName;
        public string LastName { get { return _LastName; } set { SetValue(ref _LastName, value); } }
        private string _GenderName;
        public string GenderName { get { return _GenderName; } set { SetValue(ref _GenderName, value); } }
        private string _PayeeTypeName;
        public string PayeeTypeName { get { return _PayeeTypeName; } set { SetValue(ref _PayeeTypeName, value); } }
        /// <summary>
        /// Duration is an int here, while Clock and CheckWorkingTime keep durations as double; int
        /// caps at 2,147,483,647 seconds, about 68 years, and assigning a double needs a cast that
        /// drops any fraction.
        /// </summary>
        private int _Duration;
        public int Duration { get { return _Duration; } set { SetValue(ref _Duration, value); } }
        /// <summary>
        /// Salary is float and independent of Duration; nothing in this class derives one from the
        /// other.
        /// </summary>
        private float _Salary;
        public float Salary { get { return _Salary; } set { SetValue(ref _Salary, value); } }
        /// <summary>
        /// Warning is plain text with no link to Duration or Salary.
        /// </summary>
        private string _Warning;
        public string Warning { get { return _Warning; } set { SetValue(ref _Warning, value); } }
        #endregion
    }
}
