/*
 * A report's detail: the clock rows (condition without alias, on the clock table alone) and the
 * pay period rows (alias pp) of one employee, each with its Salary.
 */
using System.Data;

namespace TST_ConnectDB
{
    public class ReportDetail
    {
        public DataTable GetDatas(string _condition, ConnectDB _connectDB)
        {
            return _connectDB.GetDataTable(@"select [CheckID], [UserID], [CheckInDate], [CheckOutDate], [IsOvertime], [Duration], [HrsRate],
                cast(" + Report.ClockSalary + " as real) as [Salary] from [Clock] " + _condition);
        }

        public DataTable GetPayPeriodsDatas(string _condition, ConnectDB _connectDB)
        {
            return _connectDB.GetDataTable(@"select pp.[PayPeriodID], pp.[UserID], pp.[DateExpired], pp.[AdjustedHour], pp.[AdjustedRate],
                cast(" + Report.PayPeriodSalary + " as real) as [Salary] from [PayPeriod] pp " + _condition);
        }
    }
}
