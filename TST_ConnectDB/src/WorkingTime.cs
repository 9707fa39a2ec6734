/*
 * Working times (table [WorkingTime], alias wt): one row per employee (-1 = the default), weekday
 * and shift 1 to 4, with open/close times in seconds after midnight (-1 = unset). IsWorking is
 * the same on the four rows of a day.
 */
using System.Data;

namespace TST_ConnectDB
{
    public class WorkingTime
    {
        public DataTable GetDatas(string _condition, ConnectDB _connectDB)
        {
            return _connectDB.GetDataTable(@"select wt.[UserID], wt.[WeekDay], wt.[WorkingShift], wt.[OpenTime], wt.[CloseTime], wt.[IsWorking]
                from [WorkingTime] wt " + _condition + " order by wt.[WorkingShift]");
        }

        public int InsertWorkingShift(RalreLor.WorkingTime _workingTime, RalreLor.WorkingShiftItem _workingShift, ConnectDB _connectDB)
        {
            return _connectDB.ExecuteNonQuery(@"insert into [WorkingTime] ([UserID], [WeekDay], [WorkingShift], [OpenTime], [CloseTime], [IsWorking])
                values (@p0, @p1, @p2, @p3, @p4, @p5)",
                _workingTime.UserID, _workingTime.WeekDay, _workingShift.WorkingShift, _workingShift.OpenTime, _workingShift.CloseTime, _workingTime.IsWorking);
        }

        /// <summary>
        /// Stores the shift's times and the day's IsWorking (a copied schedule brings both).
        /// </summary>
        public int UpdateWorkingShift(RalreLor.WorkingTime _workingTime, RalreLor.WorkingShiftItem _workingShift, ConnectDB _connectDB)
        {
            return _connectDB.ExecuteNonQuery(@"update [WorkingTime] set [OpenTime] = @p3, [CloseTime] = @p4, [IsWorking] = @p5
                where [UserID] = @p0 and [WeekDay] = @p1 and [WorkingShift] = @p2",
                _workingTime.UserID, _workingTime.WeekDay, _workingShift.WorkingShift, _workingShift.OpenTime, _workingShift.CloseTime, _workingTime.IsWorking);
        }

        /// <summary>
        /// Sets IsWorking on all four rows of the day.
        /// </summary>
        public int UpdateIsWorking(RalreLor.WorkingTime _workingTime, ConnectDB _connectDB)
        {
            return _connectDB.ExecuteNonQuery("update [WorkingTime] set [IsWorking] = @p2 where [UserID] = @p0 and [WeekDay] = @p1",
                _workingTime.UserID, _workingTime.WeekDay, _workingTime.IsWorking);
        }
    }
}
