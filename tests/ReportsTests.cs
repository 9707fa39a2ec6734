/*
 * Each test gets its own database, seeded by the constructor, and compares the report,
 * personal-report and warning queries against totals worked out by hand from those rows. The
 * period runs from 1 January 00:00 to 7 January 23:00, so the seeded dates decide which rows
 * count.
 */
using System.Data;
using System.Linq;
using TST_ConnectDB;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The report, personal report and warnings pages, with the condition strings they pass: two
    /// employees, clocks inside and outside the period, one pay period inside and one outside, one late warning.
    /// </summary>
    public class ReportsTests : TestDatabase
    {
        private readonly Clock clock = new Clock();

        public ReportsTests()
        {
            AddUser(1, "anna", "A001", _hrsRate: 10);
            AddUser(2, "bert", "B002", _hrsRate: 20);
            ClockOut(ClockIn(1, Timestamp(2, 9)), Timestamp(2, 11));      // inside: 2 h
            // This clock starts inside the period but ends on the 8th, after periodEnd, so the
            // report's filter drops it entirely.
            ClockOut(ClockIn(1, Timestamp(7, 22)), Timestamp(8, 1));      // ends after the period
            ClockIn(1, Timestamp(3, 9));                                  // forgotten, inside
            var bertLate = ClockIn(2, Timestamp(4, 9));
            ClockOut(bertLate, Timestamp(4, 12));                         // inside: 3 h
            ClockIn(2, Timestamp(20, 9));                                 // forgotten, outside
            // One adjusted hour at rate 15, expiring on the 5th, falls inside the period and adds
            // 15 to anna's salary.
            new PayPeriods().Update(new RalreLor.PayPeriods { UserID = 1, AdjustedHour = 3600, AdjustedRate = 15, DateExpired = Timestamp(5, 0) }, Conn);
            new PayPeriods().Update(new RalreLor.PayPeriods { UserID = 1, AdjustedHour = 3600, AdjustedRate = 99, DateExpired = Timestamp(20, 0) }, Conn); // outside

            // A shift opening at 08:00 is attached to bert's 09:00 clock-in on the 4th, and the
            // warning below hangs off this row.
            new CheckWorkingTime().Insert(new RalreLor.CheckWorkingTime { CheckID = bertLate.CheckID, WorkingShift = 1, OpenTime = 8 * 3600, CloseTime = 12 * 3600, Duration = 3 * 3600 }, Conn);
            // The highest CheckWorkingTimeID is used to reach the row inserted on the line above.
            new CheckWarning().Insert(new RalreLor.CheckWarning { CheckWorkingTimeID = new CheckWorkingTime().GetMaxCheckWorkingTimeID("", Conn), Warning = "come_in_late", Value = "3600", ActionDate = -1 }, Conn);
        }

        [Fact]
        public void ReportTotalsOnlyClocksClosedInThePeriodAndCountsForgottenClockOutsOfIt()
        {
            DataRow anna = Report("").Select("UserID = 1")[0];
            Assert.Equal(2 * 3600, int.Parse(anna["Duration"].ToString()));
            // The salary is 2 h × rate 10 plus the in-period pay period's 1 h × 15, giving 35. The
            // rate-99 period and the clock that ends on the 8th add nothing.
            Assert.Equal(2 * 10f + 15f, float.Parse(anna["Salary"].ToString()));
            // Anna's open clock-in on the 3rd counts, while bert's open one on the 20th lies
            // outside the period, so he has none.
            Assert.Equal(1, clock.GetForgotToClockOut(1, periodStart, periodEnd, Conn));
            Assert.Equal(0, clock.GetForgotToClockOut(2, periodStart, periodEnd, Conn));

            DataRow bert = Report("B00").Rows.Cast<DataRow>().Single();
            Assert.Equal("bert", bert["Username"]);
            Assert.Equal(3 * 20f, float.Parse(bert["Salary"].ToString()));
        }

        [Fact]
        public void PersonalReportShowsOnlyTheChosenEmployee()
        {
            int userID = 2;
            DataRow user = new User().GetDatas($"where u.[UserID] = {userID}", Conn).Rows.Cast<DataRow>().Single();
            Assert.Equal("B002", user["Code"]);
            Assert.Equal("Female", user["GenderName"]);
            Assert.Equal("Hourly", user["PayeeTypeName"]);

            // This is the FilterClocks condition narrowed to one user, so only bert's 3-hour clock
            // on the 4th is returned: 3 × 20 = 60.
            var condition = $"where [Duration] > {0} and [UserID] = {userID} and ([CheckInDate] >= {periodStart} and [CheckInDate] <= {periodEnd}) and ([CheckOutDate] >= {periodStart} and [CheckOutDate] <= {periodEnd})";
            DataRow detail = new ReportDetail().GetDatas(condition, Conn).Rows.Cast<DataRow>().Single();
            Assert.Equal(3 * 3600, int.Parse(detail["Duration"].ToString()));
            Assert.Equal(60f, float.Parse(detail["Salary"].ToString()));
            // Bert has no pay periods at all, so that part of his personal report is empty.
            Assert.Empty(new ReportDetail().GetPayPeriodsDatas($"where pp.[UserID] = {userID} and pp.[DateExpired] >= {periodStart} and pp.[DateExpired] <= {periodEnd}", Conn).Rows);
        }

        [Fact]
        public void AnEmployeeSeesOnlyHisOwnWarnings()
        {
            string filter = @"where u.[Username] = '{0}' and ((c.[CheckInDate] >= {1} and c.[CheckInDate] <= {2}) or (c.[CheckOutDate] >= {3} and c.[CheckOutDate] <= {4}))";
            // This filter accepts a clock whose check-in or check-out lies in the period, unlike
            // the report filter, which needs both.
            DataRow warning = new CheckWarning().GetDatas(string.Format(filter, "bert", periodStart, periodEnd, periodStart, periodEnd), Conn).Rows.Cast<DataRow>().Single();
            Assert.Equal("come_in_late", warning["Warning"]);
            Assert.Equal(Timestamp(4, 9), double.Parse(warning["CheckInDate"].ToString()));
            Assert.Equal(8 * 3600, int.Parse(warning["OpenTime"].ToString()));
            Assert.Empty(new CheckWarning().GetDatas(string.Format(filter, "anna", periodStart, periodEnd, periodStart, periodEnd), Conn).Rows);
        }
    }
}
