/*
 * Pay periods (table [PayPeriod], alias pp): extra hours (AdjustedHour, whole seconds) at a rate
 * for an employee, one per employee and expiry date.
 */
using System;
using System.Data;

namespace TST_ConnectDB
{
    public class PayPeriods
    {
        public DataTable CheckData(string _condition, ConnectDB _connectDB)
        {
            return _connectDB.GetDataTable("select * from [PayPeriod] " + _condition);
        }

        /// <summary>
        /// Stores a new pay period when PayPeriodID is 0 (and sets its new ID on the entity), else
        /// changes that one; returns 1 when done.
        /// </summary>
        public int Update(RalreLor.PayPeriods _payPeriods, ConnectDB _connectDB)
        {
            long adjustedHour = (long)Math.Round(_payPeriods.AdjustedHour);
            if (_payPeriods.PayPeriodID == 0)
            {
                _payPeriods.PayPeriodID = _connectDB.Insert(@"insert into [PayPeriod] ([UserID], [AdjustedHour], [AdjustedRate], [DateExpired])
                    values (@p0, @p1, @p2, @p3)", _payPeriods.UserID, adjustedHour, _payPeriods.AdjustedRate, _payPeriods.DateExpired);
                return 1;
            }
            return _connectDB.ExecuteNonQuery(@"update [PayPeriod] set [UserID] = @p1, [AdjustedHour] = @p2, [AdjustedRate] = @p3, [DateExpired] = @p4
                where [PayPeriodID] = @p0", _payPeriods.PayPeriodID, _payPeriods.UserID, adjustedHour, _payPeriods.AdjustedRate, _payPeriods.DateExpired);
        }

        /// <summary>
        /// All pay periods for the export, in the column order it writes.
        /// </summary>
        public DataTable GetDatas(ConnectDB _connectDB)
        {
            return _connectDB.GetDataTable("select [PayPeriodID], [UserID], [AdjustedHour], [AdjustedRate], [DateExpired] from [PayPeriod]");
        }

        /// <summary>
        /// Pay periods with their employee's Username, FirstName, LastName (alias u) and Salary.
        /// </summary>
        public DataTable GetDatas(string _condition, ConnectDB _connectDB)
        {
            return _connectDB.GetDataTable(@"select pp.[PayPeriodID], pp.[UserID], u.[Username], u.[FirstName], u.[LastName], pp.[AdjustedHour],
                pp.[AdjustedRate], pp.[DateExpired], cast(" + Report.PayPeriodSalary + @" as real) as [Salary]
                from [PayPeriod] pp join [User] u on u.[UserID] = pp.[UserID] " + _condition);
        }
    }
}
