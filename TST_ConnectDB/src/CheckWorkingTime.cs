/*
 * The working shifts a clock was matched to (table [CheckWorkingTime], alias cwt).
 */
using System;
using System.Data;

namespace TST_ConnectDB
{
    public class CheckWorkingTime
    {
        public int Insert(RalreLor.CheckWorkingTime _checkWorkingTime, ConnectDB _connectDB)
        {
            return _connectDB.ExecuteNonQuery(@"insert into [CheckWorkingTime] ([CheckID], [WorkingShift], [OpenTime], [CloseTime], [Duration])
                values (@p0, @p1, @p2, @p3, @p4)",
                _checkWorkingTime.CheckID, _checkWorkingTime.WorkingShift, _checkWorkingTime.OpenTime, _checkWorkingTime.CloseTime, _checkWorkingTime.Duration);
        }

        /// <summary>
        /// The highest CheckWorkingTimeID (the row just inserted), or -1 when there is none.
        /// </summary>
        public int GetMaxCheckWorkingTimeID(string _condition, ConnectDB _connectDB)
        {
            object maxID = _connectDB.ExecuteScalar("select max(cwt.[CheckWorkingTimeID]) from [CheckWorkingTime] cwt " + _condition);
            return maxID == null ? -1 : Convert.ToInt32(maxID);
        }

        /// <summary>
        /// The employee's matches of this shift on the calendar day (local time) of _day, newest first.
        /// </summary>
        public DataTable GetDatas(DateTime _day, int _userID, int _workingShift, ConnectDB _connectDB)
        {
            double dayStart = new DateTimeOffset(_day.Date).ToUnixTimeSeconds();
            return _connectDB.GetDataTable(@"select cwt.* from [CheckWorkingTime] cwt join [Clock] c on c.[CheckID] = cwt.[CheckID]
                where c.[UserID] = @p0 and cwt.[WorkingShift] = @p1 and c.[CheckInDate] >= @p2 and c.[CheckInDate] < @p3
                order by c.[CheckInDate] desc, cwt.[CheckWorkingTimeID] desc",
                _userID, _workingShift, dayStart, new DateTimeOffset(_day.Date.AddDays(1)).ToUnixTimeSeconds());
        }

        public DataTable GetDatas(string _condition, ConnectDB _connectDB)
        {
            return _connectDB.GetDataTable("select cwt.* from [CheckWorkingTime] cwt " + _condition);
        }
    }
}
