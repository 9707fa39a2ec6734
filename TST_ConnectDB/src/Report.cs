/*
 * The report: one row per employee matching filterSearch (alias u), with the duration and salary
 * of the clocks matching filterClocks (no alias: it runs on the clock table alone) plus the
 * salary of the pay periods matching filterPayPeriods (alias pp).
 */
using System.Data;

namespace TST_ConnectDB
{
    public class Report
    {
        /// <summary>
        /// What a clock row earns, and what a pay period row (alias pp) pays.
        /// </summary>
        internal const string ClockSalary = "[Duration] / 3600.0 * [HrsRate]";
        internal const string PayPeriodSalary = "pp.[AdjustedHour] / 3600.0 * pp.[AdjustedRate]";

        public DataTable GetDatas(string _filterSearch, string _filterClocks, string _filterPayPeriods, ConnectDB _connectDB)
        {
            return _connectDB.GetDataTable(@"select u.[UserID], u.[Username], u.[Code], u.[FirstName], u.[LastName], g.[GenderName], pt.[PayeeTypeName],
                cast(ifnull(c.[Duration], 0) as integer) as [Duration], cast(ifnull(c.[Salary], 0) + ifnull(p.[Salary], 0) as real) as [Salary]
                from [User] u
                left join [Gender] g on g.[GenderID] = u.[GenderID]
                left join [PayeeType] pt on pt.[PayeeTypeID] = u.[PayeeTypeID]
                left join (select [UserID], sum([Duration]) as [Duration], sum(" + ClockSalary + @") as [Salary]
                    from [Clock] " + _filterClocks + @" group by [UserID]) c on c.[UserID] = u.[UserID]
                left join (select pp.[UserID], sum(" + PayPeriodSalary + @") as [Salary]
                    from [PayPeriod] pp " + _filterPayPeriods + @" group by pp.[UserID]) p on p.[UserID] = u.[UserID] " + _filterSearch);
        }
    }
}
