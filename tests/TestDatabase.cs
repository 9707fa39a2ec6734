/*
 * Base for the database tests. xUnit creates one instance per test, so every test opens its own
 * database file in a new temp folder, and Dispose closes the file and deletes that folder. The
 * helpers add users and clocks through the program's own data classes and rebuild the condition
 * strings the report pages pass.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using TST_ConnectDB;

namespace Tests
{
    /// <summary>
    /// A fresh database, made by the shipped schema through ConnectDB, in a temp data folder.
    /// </summary>
    public abstract class TestDatabase : IDisposable
    {
        /// <summary>
        /// The path is temp/tst-&lt;guid&gt;/Datas, and the GUID level is what Dispose deletes,
        /// taking the database and anything written beside Datas with it.
        /// </summary>
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "tst-" + Guid.NewGuid().ToString("N"), "Datas");
        protected readonly ConnectDB Conn;

        // January 2024: the 1st is a Monday.
        protected readonly double periodStart = Timestamp(1, 0), periodEnd = Timestamp(7, 23);

        protected TestDatabase()
        {
            Conn = new ConnectDB(Path.Combine(Folder, "TimesheetTracker.db"));
            Conn.OpenConnection();
        }

        public void Dispose()
        {
            // Closing first releases the file so the folder can be deleted.
            Conn.CloseConnection();
            Directory.Delete(Path.GetDirectoryName(Folder), true);
        }

        /// <summary>
        /// Unix seconds of a local time, as the program's timestamps are.
        /// </summary>
        protected static double Timestamp(int _day, int _hour, int _minute = 0)
        {
            // The DateTime has unspecified kind, so DateTimeOffset treats it as local time with
            // the machine's offset. For example, Timestamp(2, 9) is 2 January 2024 09:00 local.
            return new DateTimeOffset(new DateTime(2024, 1, _day, _hour, _minute, 0)).ToUnixTimeSeconds();
        }

        protected static string Columns(DataTable _dataTable)
        {
            return string.Join(",", _dataTable.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
        }

        /// <summary>
        /// ReportPageUC's clock filter: clocks closed inside the period.
        /// </summary>
        protected string FilterClocks()
        {
            // Both check-in and check-out must lie inside the period, so a clock that straddles
            // periodEnd is left out.
            return string.Format("where [Duration] > {0} and ([CheckInDate] >= {1} and [CheckInDate] <= {2}) and ([CheckOutDate] >= {3} and [CheckOutDate] <= {4})", 0, periodStart, periodEnd, periodStart, periodEnd);
        }

        /// <summary>
        /// ReportPageUC.GetDatas with no payee type chosen.
        /// </summary>
        protected DataTable Report(string _keyword)
        {
            // The same keyword fills all five LIKE patterns, and an empty keyword gives '%%',
            // which matches any non-null value.
            string filterSearch = string.Format("where (u.UserID like '%{0}%' or u.[Code] like '%{1}%' or u.[Username] like '%{2}%' or u.[FirstName] like '%{3}%' or u.[LastName] like '%{4}%') ", _keyword, _keyword, _keyword, _keyword, _keyword);
            string filterPayPeriods = string.Format("where pp.[DateExpired] >= {0} and pp.[DateExpired] <= {1}", periodStart, periodEnd);
            return new Report().GetDatas(filterSearch, FilterClocks(), filterPayPeriods, Conn);
        }

        protected void SetDefaultMondayShift(double _openTime, double _closeTime)
        {
            var monday = new RalreLor.WorkingTime { WeekDay = "Monday", UserID = -1, IsWorking = true };
            // Only shift 1 of the default Monday schedule (UserID -1) is passed to
            // UpdateWorkingShift.
            monday.WorkingShiftItem1.WorkingShift = 1;
            monday.WorkingShiftItem1.OpenTime = _openTime;
            monday.WorkingShiftItem1.CloseTime = _closeTime;
            new WorkingTime().UpdateWorkingShift(monday, monday.WorkingShiftItem1, Conn);
        }

        protected RalreLor.User AddUser(int _userID, string _username, string _code = "", double _hrsRate = 10, bool _isActive = true)
        {
            // Overtime is 1.5 × the hourly rate, for example 15 for rate 10, and the gender,
            // position and payee IDs point at seeded rows.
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
            // The returned ID is stored on the object so that ClockOut later closes this same row.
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
            // The rate comes from the stored user, so a user added with _hrsRate 20 gets clocks
            // paid at 20.
            _clock.HrsRate = double.Parse(userRow["HrsRate"].ToString());
            new Clock().CheckOut(_clock, Conn);
        }
    }
}
