/*
 * Warnings on matched shifts (table [CheckWarning], alias cw): come_in_late, leave_early,
 * come_back, come_away.
 */
using System.Data;

namespace TST_ConnectDB
{
    /// <summary>
    /// Each method gets the ConnectDB to use and passes its values as numbered parameters, while
    /// _condition and _orderBy strings are appended to the SQL text exactly as given.
    /// </summary>
    public class CheckWarning
    {
        /// <summary>
        /// Leaves CheckWarningID out so the database assigns it, and returns the affected-row
        /// count, not the new ID as Clock.CheckIn does, so a caller needing the ID must read it
        /// separately.
        /// </summary>
        public int Insert(RalreLor.CheckWarning _checkWarning, ConnectDB _connectDB)
        {
            return _connectDB.ExecuteNonQuery(@"insert into [CheckWarning] ([CheckWorkingTimeID], [Warning], [Value], [Note], [ViolationDate],
                [Action], [ActionDate], [IsViolation]) values (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)",
                _checkWarning.CheckWorkingTimeID, _checkWarning.Warning, _checkWarning.Value, _checkWarning.Note, _checkWarning.ViolationDate,
                _checkWarning.Action, _checkWarning.ActionDate, _checkWarning.IsViolation);
        }

        /// <summary>
        /// Changes the Warning only: the caller sets nothing else.
        /// </summary>
        public int Update(RalreLor.CheckWarning _checkWarning, ConnectDB _connectDB)
        {
            // @p0 binds CheckWarningID and @p1 Warning, following the argument order; the result
            // is the number of rows changed, 0 when no row has that ID.
            return _connectDB.ExecuteNonQuery("update [CheckWarning] set [Warning] = @p1 where [CheckWarningID] = @p0",
                _checkWarning.CheckWarningID, _checkWarning.Warning);
        }

        /// <summary>
        /// Warnings with their shift (cwt), clock (c) and employee (u).
        /// </summary>
        public DataTable GetDatas(string _condition, ConnectDB _connectDB)
        {
            // Inner joins drop any warning whose shift, clock or employee row is missing, and
            // _condition follows the last join, so it may filter or sort by the aliases cw, cwt, c
            // and u.
            return _connectDB.GetDataTable(@"select cw.*, cwt.[CheckID], cwt.[WorkingShift], cwt.[OpenTime], cwt.[CloseTime],
                c.[CheckInDate], c.[CheckOutDate], u.[UserID], u.[Username], u.[Code], u.[FirstName], u.[LastName]
                from [CheckWarning] cw
                join [CheckWorkingTime] cwt on cwt.[CheckWorkingTimeID] = cw.[CheckWorkingTimeID]
                join [Clock] c on c.[CheckID] = cwt.[CheckID]
                join [User] u on u.[UserID] = c.[UserID] " + _condition);
        }

        /// <summary>
        /// Reads only CheckWarning columns, without joins; _orderBy lands right after the where
        /// clause, so an empty string leaves the row order up to the database.
        /// </summary>
        public DataTable GetDatas(int _checkWorkingTimeID, string _orderBy, ConnectDB _connectDB)
        {
            return _connectDB.GetDataTable("select cw.* from [CheckWarning] cw where cw.[CheckWorkingTimeID] = @p0 " + _orderBy, _checkWorkingTimeID);
        }
    }
}
