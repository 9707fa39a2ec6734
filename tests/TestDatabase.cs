using System;
using System.Data;
using System.IO;
using TST_ConnectDB;

namespace Tests
{
    /// <summary>
    /// A fresh database, made by the shipped schema through ConnectDB, in a temp data folder.
    /// </summary>
    public abstract class TestDatabase : IDisposable
    {
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "tst-" + Guid.NewGuid().ToString("N"), "Datas");
        protected readonly ConnectDB Conn;

        protected TestDatabase()
        {
            Conn = new ConnectDB(Path.Combine(Folder, "TimesheetTracker.db"));
            Conn.OpenConnection();
        }

        public void Dispose()
        {
            Conn.CloseConnection();
            Directory.Delete(Path.GetDirectoryName(Folder), true);
        }

        /// <summary>
        /// Unix seconds of a local time, as the program's timestamps are.
        /// </summary>
        protected static double Timestamp(int _day, int _hour, int _minute = 0)
        {
            return new DateTimeOffset(new DateTime(2024, 1, _day, _hour, _minute, 0)).ToUnixTimeSeconds();
        }

        protected static string Columns(System.Data.DataTable _dataTable)
        {
            return string.Join(",", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.Data.DataColumn>(_dataTable.Columns), c => c.ColumnName));
        }

        protected RalreLor.User AddUser(int _userID, string _username, string _code = "", double _hrsRate = 10, bool _isActive = true)
        {
            var user = new RalreLor.User(_userID)
            {
                Username = _username, Code = _code, Password = "pw", FirstName = "First" + _userID, LastName = "Last" + _userID,
                GenderID = 2, PositionID = 1, PayeeTypeID = 1, HrsRate = _hrsRate, OvertimeRate = _hrsRate * 1.5,
                IsActive = _isActive, UseDefaultWorkingTime = true,
            };
            new User().Insert(user, Conn);
            return user;
        }

        protected RalreLor.Clock ClockIn(int _userID, double _checkInDate)
        {
            var clock = new RalreLor.Clock { UserID = _userID, CheckInDate = _checkInDate, CheckInNote = "in" };
            clock.CheckID = new Clock().CheckIn(clock, Conn);
            return clock;
        }

        /// <summary>
        /// Closes the clock at the employee's hourly rate, as ClockOutUC does without overtime.
        /// </summary>
        protected void ClockOut(RalreLor.Clock _clock, double _checkOutDate)
        {
            DataRow userRow = new User().GetData(string.Format("where u.[UserID] = '{0}'", _clock.UserID), Conn).Rows[0];
            _clock.CheckOutDate = _checkOutDate;
            _clock.HrsRate = double.Parse(userRow["HrsRate"].ToString());
            new Clock().CheckOut(_clock, Conn);
        }
    }
}
