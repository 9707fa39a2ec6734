/*
 * An employee as the screens bind it: identity, contact, rates, the gender/position/payee type IDs
 * with their names, and the active and default-working-time flags. Every property raises its
 * change notice. AvatarUserID names the avatar file the view shows.
 */
using TimesheetTracker;

namespace RalreLor
{
    /// <summary>
    /// Each property below calls SetValue with its backing field by ref, so direct writes to the
    /// fields bypass it.
    /// </summary>
    public class User : PropertyChangedBase
    {
        #region User - Properties
        private int _UserID;
        public int UserID { get { return _UserID; } set { SetValue(ref _UserID, value); } }
        /// <summary>
        /// AvatarUserID is separate from UserID and starts at 0; nothing here keeps the two equal.
        /// </summary>
        private int _AvatarUserID;
        public int AvatarUserID { get { return _AvatarUserID; } set { SetValue(ref _AvatarUserID, value); } }
        private string _Username;
        public string Username { get { return _Username; } set { SetValue(ref _Username, value); } }
        private string _Code;
        public string Code { get { return _Code; } set { SetValue(ref _Code, value); } }
        /// <summary>
        /// Password holds the string as assigned; the class applies no transformation to it.
        /// </summary>
        private string _Password;
        public string Password { get { return _Password; } set { SetValue(ref _Password, value); } }
        private string _FirstName;
        public string FirstName { get { return _FirstName; } set { SetValue(ref _FirstName, value); } }
        private string _LastName;
        public string LastName { get { return _LastName; } set { SetValue(ref _LastName, value); } }
        private double _Birthday;
        public double Birthday { get { return _Birthday; } set { SetValue(ref _Birthday, value); } }
        /// <summary>
        /// The ID/name pairs (GenderID/GenderName, PositionID/PositionName,
        /// PayeeTypeID/PayeeTypeName) are set independently, so changing an ID leaves its name
        /// stale until the caller updates it too.
        /// </summary>
        private int _GenderID;
        public int GenderID { get { return _GenderID; } set { SetValue(ref _GenderID, value); } }
        private string _GenderName;
        public string GenderName { get { return _GenderName; } set { SetValue(ref _GenderName, value); } }
        private int _PositionID;
        public int PositionID { get { return _PositionID; } set { SetValue(ref _PositionID, value); } }
        private string _PositionName;
        public string PositionName { get { return _PositionName; } set { SetValue(ref _PositionName, value); } }
        private string _Phone;
        public string Phone { get { return _Phone; } set { SetValue(ref _Phone, value); } }
        private string _Email;
        public string Email { get { return _Email; } set { SetValue(ref _Email, value); } }
        private string _Address;
        public string Address { get { return _Address; } set { SetValue(ref _Address, value); } }
        private string _City;
        public string City { get { return _City; } set { SetValue(ref _City, value); } }
        private string _State;
        public string State { get { return _State; } set { SetValue(ref _State, value); } }
        private string _Zipcode;
        public string Zipcode { get { return _Zipcode; } set { SetValue(ref _Zipcode, value); } }
        private int _PayeeTypeID;
        public int PayeeTypeID { get { return _PayeeTypeID; } set { SetValue(ref _PayeeTypeID, value); } }
        private string _PayeeTypeName;
        public string PayeeTypeName { get { return _PayeeTypeName; } set { SetValue(ref _PayeeTypeName, value); } }
        /// <summary>
        /// HrsRate and OvertimeRate are unrelated doubles that both start at 0; no rule here ties
        /// the overtime rate to the normal one.
        /// </summary>
        private double _HrsRate;
        public double HrsRate { get { return _HrsRate; } set { SetValue(ref _HrsRate, value); } }
        private double _OvertimeRate;
        public double OvertimeRate { get { return _OvertimeRate; } set { SetValue(ref _OvertimeRate, value); } }
        /// <summary>
        /// IsActive starts false, so a User from either constructor reads as inactive until a
        /// caller sets it.
        /// </summary>
        private bool _IsActive;
        public bool IsActive { get { return _IsActive; } set { SetValue(ref _IsActive, value); } }
        /// <summary>
        /// UseDefaultWorkingTime also starts false on construction.
        /// </summary>
        private bool _UseDefaultWorkingTime;
        public bool UseDefaultWorkingTime { get { return _UseDefaultWorkingTime; } set { SetValue(ref _UseDefaultWorkingTime, value); } }
        #endregion

        #region User - User
        /// <summary>
        /// Leaves every field at its default: null strings, zero IDs, dates and rates, and false
        /// flags.
        /// </summary>
        public User() { }
        /// <summary>
        /// Builds a User carrying only an ID; for example new User(5) has UserID 5, while every
        /// other property keeps its default.
        /// </summary>
        public User(int _userID)
        {
            // Assigns through the property, not _UserID, so SetValue runs here too; no outside
            // listener can have subscribed to the object yet.
            UserID = _userID;
        }
        #endregion
    }
}
