/*
 * The manager's account as the account settings bind it (two-way), keyed by Username. Every
 * property raises its change notice.
 */
using TimesheetTracker;

namespace RalreLor
{
    /// <summary>
    /// Every setter below passes its backing field by ref to SetValue, inherited from
    /// PropertyChangedBase in TimesheetTracker, so a value written straight into a backing field
    /// skips that call and reaches no binding.
    /// </summary>
    public class Manager : PropertyChangedBase
    {
        #region Manager - Properties
        private string _Username;
        public string Username { get { return _Username; } set { SetValue(ref _Username, value); } }
        /// <summary>
        /// Password keeps the exact string assigned; this class applies no hashing, checking or
        /// comparison to it.
        /// </summary>
        private string _Password;
        public string Password { get { return _Password; } set { SetValue(ref _Password, value); } }
        private string _FirstName;
        public string FirstName { get { return _FirstName; } set { SetValue(ref _FirstName, value); } }
        private string _LastName;
        public string LastName { get { return _LastName; } set { SetValue(ref _LastName, value); } }
        /// <summary>
        /// Birthday is a double, not a DateTime, and the class converts nothing, so its unit is
        /// whatever the caller stores.
        /// </summary>
        private double _Birthday;
        public double Birthday { get { return _Birthday; } set { SetValue(ref _Birthday, value); } }
        /// <summary>
        /// GenderID and GenderName are independent: setting the ID leaves the name as it was, so a
        /// caller must set both to keep a bound display consistent.
        /// </summary>
        private int _GenderID;
        public int GenderID { get { return _GenderID; } set { SetValue(ref _GenderID, value); } }
        private string _GenderName;
        public string GenderName { get { return _GenderName; } set { SetValue(ref _GenderName, value); } }
        private string _Address;
        public string Address { get { return _Address; } set { SetValue(ref _Address, value); } }
        private string _Email;
        public string Email { get { return _Email; } set { SetValue(ref _Email, value); } }
        private string _Phone;
        public string Phone { get { return _Phone; } set { SetValue(ref _Phone, value); } }
        private string _Question;
        public string Question { get { return _Question; } set { SetValue(ref _Question, value); } }
        private string _Answer;
        public string Answer { get { return _Answer; } set { SetValue(ref _Answer, value); } }
        /// <summary>
        /// SecretEmail and SecretKey, like Question and Answer, are plain strings with no
        /// validation or pairing between them in this class.
        /// </summary>
        private string _SecretEmail;
        public string SecretEmail { get { return _SecretEmail; } set { SetValue(ref _SecretEmail, value); } }
        private string _SecretKey;
        public string SecretKey { get { return _SecretKey; } set { SetValue(ref _SecretKey, value); } }
        #endregion
    }
}
