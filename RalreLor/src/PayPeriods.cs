/*
 * One pay period: extra hours (AdjustedHour, in seconds) at a rate for an employee, expiring at
 * DateExpired (Unix seconds). Every property raises its change notice.
 */
using TimesheetTracker;

namespace RalreLor
{
    /// <summary>
    /// Each property routes its value through SetValue with its backing field by ref, the same
    /// pattern the other bound entities use.
    /// </summary>
    public class PayPeriods : PropertyChangedBase
    {
        #region PayPeriods - Properties
        private int _PayPeriodID;
        public int PayPeriodID { get { return _PayPeriodID; } set { SetValue(ref _PayPeriodID, value); } }
        private int _UserID;
        public int UserID { get { return _UserID; } set { SetValue(ref _UserID, value); } }
        private string _Username;
        public string Username { get { return _Username; } set { SetValue(ref _Username, value); } }
        private string _FirstName;
        public string FirstName { get { return _FirstName; } set { SetValue(ref _FirstName, value); } }
        private string _LastName;
        public string LastName { get { return _LastName; } set { SetValue(ref _LastName, value); } }
        /// <summary>
        /// AdjustedHour and AdjustedRate are float while DateExpired is double; float holds about
        /// seven significant digits, so a seconds count above 16,777,216 can no longer keep every
        /// whole second.
        /// </summary>
        private float _AdjustedHour;
        public float AdjustedHour { get { return _AdjustedHour; } set { SetValue(ref _AdjustedHour, value); } }
        private float _AdjustedRate;
        public float AdjustedRate { get { return _AdjustedRate; } set { SetValue(ref _AdjustedRate, value); } }
        private double _DateExpired;
        public double DateExpired { get { return _DateExpired; } set { SetValue(ref _DateExpired, value); } }
        /// <summary>
        /// No is a separate property from PayPeriodID, and nothing in this class links or numbers
        /// the two.
        /// </summary>
        private int _No;
        public int No { get { return _No; } set { SetValue(ref _No, value); } }
        /// <summary>
        /// Salary is stored, not computed: changing AdjustedHour or AdjustedRate leaves Salary
        /// unchanged until a caller sets it.
        /// </summary>
        private float _Salary;
        public float Salary { get { return _Salary; } set { SetValue(ref _Salary, value); } }
        #endregion
    }
}
