/*
 * Clock-ins and clock-outs (table [Clock], alias c). A clock is open while CheckOutDate <= 0;
 * CheckOut stores the duration in whole seconds.
 */
using System;
using System.Data;

namespace TST_ConnectDB
{
    public class Clock
    {
        private const string ClockColumns = "[CheckID], [UserID], [CheckInDate], [CheckOutDate], [Duration], [HrsRate], [IsOvertime], [CheckInNote], [CheckOutNote]";

        /// <summary>
        /// One employee's open clock-ins whose check-in lies in a period (@p0 user, @p1..@p2 period).
        /// </summary>
        private const string OpenInPeriod = "where [UserID] = @p0 and [CheckOutDate] <= 0 and [CheckInDate] >= @p1 and [CheckInDate] <= @p2";

        #region Clock - Write
        /// <summary>
        /// Stores a new open clock (UserID, CheckInDate, CheckInNote) and returns its CheckID.
        /// </summary>
        public int CheckIn(RalreLor.Clock _clock, ConnectDB _connectDB)
        {
            return _connectDB.Insert("insert into [Clock] ([UserID], [CheckInDate], [CheckInNote], [CheckOutDate], [Duration]) values (@p0, @p1, @p2, 0, 0)",
                _clock.UserID, _clock.CheckInDate, _clock.CheckInNote);
        }

        /// <summary>
        /// Closes the clock: stores CheckOutDate, CheckOutNote, HrsRate, IsOvertime and the
        /// Duration (whole seconds from CheckInDate to CheckOutDate, also set on the entity).
        /// </summary>
        public int CheckOut(RalreLor.Clock _clock, ConnectDB _connectDB)
        {
            _clock.Duration = Math.Round(_clock.CheckOutDate - _clock.CheckInDate);
            return _connectDB.ExecuteNonQuery(@"update [Clock] set [CheckOutDate] = @p1, [CheckOutNote] = @p2, [HrsRate] = @p3,
                [IsOvertime] = @p4, [Duration] = @p5 where [CheckID] = @p0",
                _clock.CheckID, _clock.CheckOutDate, _clock.CheckOutNote, _clock.HrsRate, _clock.IsOvertime, (long)_clock.Duration);
        }
        #endregion

        #region Clock - Read
        /// <summary>
        /// Clocks with their employee's Username, Code, FirstName and LastName.
        /// </summary>
        public DataTable GetDatas(string _condition, ConnectDB _connectDB)
        {
            return _connectDB.GetDataTable(@"select c.[CheckID], c.[UserID], u.[Username], u.[Code], u.[FirstName], u.[LastName],
                c.[CheckInDate], c.[CheckOutDate], c.[Duration], c.[HrsRate], c.[IsOvertime], c.[CheckInNote], c.[CheckOutNote]
                from [Clock] c join [User] u on u.[UserID] = c.[UserID] " + _condition);
        }

        /// <summary>
        /// The employee's open clock-ins of the period: the same rows GetForgotToClockOut counts.
        /// </summary>
        public DataTable GetDatas(int _userID, double _periodStart, double _periodEnd, ConnectDB _connectDB)
        {
            return _connectDB.GetDataTable("select " + ClockColumns + " from [Clock] " + OpenInPeriod, _userID, _periodStart, _periodEnd);
        }

        /// <summary>
        /// All clocks for the export, in the column order it writes.
        /// </summary>
        public DataTable GetDatas(ConnectDB _connectDB)
        {
            return _connectDB.GetDataTable("select " + ClockColumns + " from [Clock]");
        }

        public int GetForgotToClockOut(int _userID, double _start, double _end, ConnectDB _connectDB)
        {
            return Convert.ToInt32(_connectDB.ExecuteScalar("select count(*) from [Clock] " + OpenInPeriod, _userID, _start, _end));
        }

        /// <summary>
        /// The employee's open clocks, whatever their date.
        /// </summary>
        public DataTable GetOpenCheck(int _userID, ConnectDB _connectDB)
        {
            return _connectDB.GetDataTable("select " + ClockColumns + " from [Clock] where [UserID] = @p0 and [CheckOutDate] <= 0", _userID);
        }
        #endregion
    }
}
