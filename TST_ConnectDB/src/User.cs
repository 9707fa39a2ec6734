/*
 * Employees (table [User], alias u). The condition strings the screens pass are appended as they
 * are; everything else goes in as parameters. User.Insert keeps the UserID it is given.
 */
using System;
using System.Data;

namespace TST_ConnectDB
{
    public class User
    {
        /// <summary>
        /// Every column the screens read about one employee, with the gender, position and payee
        /// type names; no other joined table has a Username, so a bare [Username] works too.
        /// </summary>
        private const string SelectUsers = @"select u.[UserID], u.[Username], u.[Code], u.[FirstName], u.[LastName], u.[Birthday],
            u.[GenderID], g.[GenderName], u.[PositionID], p.[PositionName], u.[Phone], u.[Email], u.[Address], u.[City],
            u.[State], u.[Zipcode], u.[PayeeTypeID], pt.[PayeeTypeName], u.[HrsRate], u.[OvertimeRate], u.[IsActive],
            u.[UseDefaultWorkingTime]
            from [User] u
            left join [Gender] g on g.[GenderID] = u.[GenderID]
            left join [Position] p on p.[PositionID] = u.[PositionID]
            left join [PayeeType] pt on pt.[PayeeTypeID] = u.[PayeeTypeID] ";

        #region User - Read
        public DataTable GetData(string _condition, ConnectDB _connectDB)
        {
            return _connectDB.GetDataTable("select u.* from [User] u " + _condition);
        }

        public DataTable GetDatas(string _condition, ConnectDB _connectDB)
        {
            return _connectDB.GetDataTable(SelectUsers + _condition);
        }

        /// <summary>
        /// All employees for the export, in the column order it writes.
        /// </summary>
        public DataTable GetDatas(ConnectDB _connectDB)
        {
            return _connectDB.GetDataTable(@"select [UserID], [Username], [Code], [FirstName] as [Firstname], [LastName] as [Lastname],
                [Birthday], [GenderID], [PositionID], [Phone], [Email], [Address], [City], [State], [Zipcode], [PayeeTypeID],
                [HrsRate], [OvertimeRate], [IsActive], [UseDefaultWorkingTime] from [User]");
        }

        /// <summary>
        /// The active employee with this username (any case) and password hash; the columns of GetDatas.
        /// </summary>
        public DataTable LoginSystem(string _username, string _md5Password, ConnectDB _connectDB)
        {
            return _connectDB.GetDataTable(SelectUsers + "where u.[Username] = @p0 and u.[Password] = @p1 and u.[IsActive] = 'True'",
                _username, _md5Password);
        }

        /// <summary>
        /// The employee with this username (any case), all columns; the clock page finds people so.
        /// </summary>
        public DataTable GetDataByUsername(string _username, ConnectDB _connectDB)
        {
            return _connectDB.GetDataTable("select u.* from [User] u where u.[Username] = @p0", _username);
        }

        /// <summary>
        /// The employee with this barcode code, all columns; an empty code matches nobody.
        /// </summary>
        public DataTable GetDataByCode(string _code, ConnectDB _connectDB)
        {
            return _connectDB.GetDataTable("select u.* from [User] u where u.[Code] = @p0 and u.[Code] <> ''", _code);
        }

        /// <summary>
        /// The employee with this UserID, all columns; the clock page finds a printed barcode so.
        /// </summary>
        public DataTable GetDataByUserID(int _userID, ConnectDB _connectDB)
        {
            return _connectDB.GetDataTable("select u.* from [User] u where u.[UserID] = @p0", _userID);
        }

        /// <summary>
        /// The highest UserID, or -1 when there is no employee.
        /// </summary>
        public int GetMaxUserID(string _condition, ConnectDB _connectDB)
        {
            object maxUserID = _connectDB.ExecuteScalar("select max(u.[UserID]) from [User] u " + _condition);
            return maxUserID == null ? -1 : Convert.ToInt32(maxUserID);
        }

        /// <summary>
        /// The employees that have working-time rows: UserID, Firstname, Lastname.
        /// </summary>
        public DataTable GetUsersHasWorkingTime(string _condition, ConnectDB _connectDB)
        {
            return _connectDB.GetDataTable(@"select distinct u.[UserID], u.[FirstName] as [Firstname], u.[LastName] as [Lastname]
                from [User] u join [WorkingTime] wt on wt.[UserID] = u.[UserID] " + _condition);
        }
        #endregion

        #region User - Write
        public int Insert(RalreLor.User _user, ConnectDB _connectDB)
        {
            return _connectDB.ExecuteNonQuery(@"insert into [User] ([UserID], [Username], [Password], [Code], [FirstName], [LastName],
                [Birthday], [GenderID], [PositionID], [Phone], [Email], [Address], [City], [State], [Zipcode], [PayeeTypeID],
                [HrsRate], [OvertimeRate], [IsActive], [UseDefaultWorkingTime])
                values (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, @p17, @p18, @p19)",
                Values(_user));
        }

        /// <summary>
        /// Writes the employee form's columns to the row of its UserID; an empty password keeps the stored one.
        /// </summary>
        public int Update(RalreLor.User _user, ConnectDB _connectDB)
        {
            return _connectDB.ExecuteNonQuery(@"update [User] set [Username] = @p1, [Password] = coalesce(nullif(@p2, ''), [Password]),
                [Code] = @p3, [FirstName] = @p4, [LastName] = @p5, [Birthday] = @p6, [GenderID] = @p7, [PositionID] = @p8,
                [Phone] = @p9, [Email] = @p10, [Address] = @p11, [City] = @p12, [State] = @p13, [Zipcode] = @p14,
                [PayeeTypeID] = @p15, [HrsRate] = @p16, [OvertimeRate] = @p17, [IsActive] = @p18, [UseDefaultWorkingTime] = @p19
                where [UserID] = @p0",
                Values(_user));
        }

        /// <summary>
        /// The employee's columns as Insert and Update number them, @p0 to @p19.
        /// </summary>
        private static object[] Values(RalreLor.User _user)
        {
            return new object[] { _user.UserID, _user.Username, _user.Password, _user.Code, _user.FirstName, _user.LastName,
                _user.Birthday, _user.GenderID, _user.PositionID, _user.Phone, _user.Email, _user.Address,
                _user.City, _user.State, _user.Zipcode, _user.PayeeTypeID, _user.HrsRate, _user.OvertimeRate,
                _user.IsActive, _user.UseDefaultWorkingTime };
        }

        /// <summary>
        /// Sets the password hash of the employee with this username; returns the rows changed (1 = done).
        /// </summary>
        public int Update(string _username, string _md5Password, ConnectDB _connectDB)
        {
            return _connectDB.ExecuteNonQuery("update [User] set [Password] = @p1 where [Username] = @p0", _username, _md5Password);
        }

        public int Update(int _userID, bool _useDefaultWorkingTime, ConnectDB _connectDB)
        {
            return _connectDB.ExecuteNonQuery("update [User] set [UseDefaultWorkingTime] = @p1 where [UserID] = @p0", _userID, _useDefaultWorkingTime);
        }
        #endregion
    }
}
