/*
 * Exercises clocking in and out, matching clocks against the default shifts with late and early
 * warnings, and the pay report, all through a test database that TestDatabase supplies with
 * AddUser, ClockIn, Timestamp, the period bounds and Conn. ClockOutAsTheScreenDoes replays the
 * clock-out screen's data steps, so tests can check the CheckWorkingTime and CheckWarning rows
 * those steps leave. Warnings reads those warnings back, filtered by a name keyword and the test
 * period. Each test builds its own users and clocks, so every expected number follows from the
 * timestamps given in that test.
 */
using System;
using System.Data;
using System.Linq;
using TST_ConnectDB;
using Xunit;

namespace Tests
{
    public class ClockAndReportTests : TestDatabase
    {
        private readonly Clock clock = new Clock();

        /// <summary>
        /// What ClockOutUC writes for a clock-out: the rate, the duration, then each working shift the
        /// clock overlaps with its late/early warnings, relabelled come_back/come_away when the
        /// shift was clocked twice that day.
        /// </summary>
        private void ClockOutAsTheScreenDoes(RalreLor.Clock _clock, double _checkOutDate)
        {
            ClockOut(_clock, _checkOutDate);

            // Clock dates are Unix seconds. Both ends are turned into local time so they can be
            // compared with shifts, which are stored as seconds since local midnight; a 09:00
            // clock-in gives inTime 32400.
            DateTime clockIn = DateTimeOffset.FromUnixTimeSeconds((long)_clock.CheckInDate).LocalDateTime;
            DateTime clockOut = DateTimeOffset.FromUnixTimeSeconds((long)_checkOutDate).LocalDateTime;
            double inTime = clockIn.TimeOfDay.TotalSeconds, outTime = clockOut.TimeOfDay.TotalSeconds;
            var checkWorkingTime = new CheckWorkingTime();
            var checkWarning = new CheckWarning();
            // Only the default working time (UserID -1) for the clock-out's weekday is read.
            // DayOfWeek formats as an English name such as Monday, matching WeekDay. A shift is
            // kept when it overlaps the clock (it closes after inTime and opens before outTime)
            // and both its times are above 0, which drops shifts left at -1.
            DataTable shifts = new WorkingTime().GetDatas(string.Format("where wt.[UserID] = -1 and wt.[WeekDay] = '{0}' and wt.[IsWorking] = 'True' and (wt.[CloseTime] > {1} and wt.[CloseTime] > 0) and (wt.[OpenTime] < {2} and wt.[OpenTime] > 0)", clockOut.DayOfWeek, inTime, outTime), Conn);
            foreach (DataRow shift in shifts.Rows)
            {
                var item = new RalreLor.CheckWorkingTime { CheckID = _clock.CheckID, WorkingShift = int.Parse(shift["WorkingShift"].ToString()), OpenTime = double.Parse(shift["OpenTime"].ToString()), CloseTime = double.Parse(shift["CloseTime"].ToString()) };
                // Lateness and early leaving are clipped at 0, and Duration is the overlap. A
                // 9:00-16:00 clock against an 8:00-17:00 shift gives late 3600, early 3600 and
                // Duration 25200.
                double late = Math.Max(0, inTime - item.OpenTime), early = Math.Max(0, item.CloseTime - outTime);
                item.Duration = Math.Min(outTime, item.CloseTime) - Math.Max(inTime, item.OpenTime);
                checkWorkingTime.Insert(item, Conn);
                // A shift kept in full still gets its CheckWorkingTime row, but no warnings, and
                // the same-shift relabelling below is skipped for it.
                if (late <= 0 && early <= 0)
                    continue;
                // The highest id is taken as the row inserted just above, so the warnings attach
                // to that row.
                int checkWorkingTimeID = checkWorkingTime.GetMaxCheckWorkingTimeID("", Conn);
                // One warning is written for each positive amount, come_in_late before
                // leave_early, with Value holding the seconds as text, ViolationDate the clock-out
                // time and ActionDate -1.
                foreach (var (warning, value) in new[] { ("come_in_late", late), ("leave_early", early) }.Where(w => w.Item2 > 0))
                    checkWarning.Insert(new RalreLor.CheckWarning { CheckWorkingTimeID = checkWorkingTimeID, Warning = warning, Value = value.ToString(), Note = "", ViolationDate = _checkOutDate, Action = "", ActionDate = -1 }, Conn);

                // When the employee has more than one CheckWorkingTime row for this shift on the
                // clock-out day, the first warning of the first row is renamed come_back. The last
                // warning of the second row, by descending CheckWarningID, is renamed come_away.
                DataTable sameShift = checkWorkingTime.GetDatas(clockOut, _clock.UserID, item.WorkingShift, Conn);
                if (sameShift.Rows.Count > 1)
                {
                    DataTable first = checkWarning.GetDatas(int.Parse(sameShift.Rows[0]["CheckWorkingTimeID"].ToString()), "", Conn);
                    checkWarning.Update(new RalreLor.CheckWarning { CheckWarningID = int.Parse(first.Rows[0]["CheckWarningID"].ToString()), Warning = "come_back" }, Conn);
                    DataTable second = checkWarning.GetDatas(int.Parse(sameShift.Rows[1]["CheckWorkingTimeID"].ToString()), "order by cw.CheckWarningID desc", Conn);
                    checkWarning.Update(new RalreLor.CheckWarning { CheckWarningID = int.Parse(second.Rows[0]["CheckWarningID"].ToString()), Warning = "come_away" }, Conn);
                }
            }
        }

        private DataTable Warnings(string _keyword)
        {
            // The keyword is matched as a substring of username, code, first name or last name, so
            // an empty keyword matches every employee. A warning counts when its clock's check-in
            // or check-out lies in the test period.
            return new CheckWarning().GetDatas(string.Format(@"where (u.[Username] like '%{0}%' or u.[Code] like '%{1}%' or u.[FirstName] like '%{2}%' or u.[LastName] like '%{3}%') and ((c.[CheckInDate] >= {4} and c.[CheckInDate] <= {5}) or (c.[CheckOutDate] >= {6} and c.[CheckOutDate] <= {7}))", _keyword, _keyword, _keyword, _keyword, periodStart, periodEnd, periodStart, periodEnd), Conn);
        }

        [Fact]
        public void ClockInThenOutStoresTheDurationAndTheReportRow()
        {
            AddUser(1, "anna", _hrsRate: 12);
            AddUser(2, "bert");
            var anna = ClockIn(1, Timestamp(1, 9));
            // While the clock is open it is the employee's one open check and counts once as
            // forgotten-to-clock-out; after clock-out both checks find none.
            Assert.Single(clock.GetOpenCheck(1, Conn).Rows);
            Assert.Equal(1, clock.GetForgotToClockOut(1, periodStart, periodEnd, Conn));
            Assert.Equal(anna.CheckID, int.Parse(clock.GetDatas(1, periodStart, periodEnd, Conn).Rows[0]["CheckID"].ToString()));

            ClockOutAsTheScreenDoes(anna, Timestamp(1, 11, 30));
            Assert.Empty(clock.GetOpenCheck(1, Conn).Rows);
            Assert.Equal(0, clock.GetForgotToClockOut(1, periodStart, periodEnd, Conn));
            DataRow clockRow = clock.GetDatas(string.Format("where ((c.[CheckInDate] >= {0} and c.[CheckInDate] <= {1}) or (c.[CheckOutDate] >= {2} and c.[CheckOutDate] <= {3})) {4}", periodStart, periodEnd, periodStart, periodEnd, " and c.[UserID] = 1"), Conn).Rows[0];
            // 9:00 to 11:30 is 2.5 hours, or 9000 seconds.
            Assert.Equal(9000, double.Parse(clockRow["Duration"].ToString()));
            Assert.Equal("anna", clockRow["Username"]);
            Assert.False(bool.Parse(clockRow["IsOvertime"].ToString()));

            // Adds an adjustment for anna of 3600 seconds at rate 20, with DateExpired at
            // Timestamp(5, 0).
            new PayPeriods().Update(new RalreLor.PayPeriods { UserID = 1, AdjustedHour = 3600, AdjustedRate = 20, DateExpired = Timestamp(5, 0) }, Conn);
            DataTable report = Report("");
            // Bert has no clocks but still gets a report row, with Duration 0.
            Assert.Equal(2, report.Rows.Count);
            DataRow annaRow = report.Select("UserID = 1")[0];
            Assert.Equal(9000, int.Parse(annaRow["Duration"].ToString()));
            // Salary is the clocked pay, 2.5 h at 12 = 30, plus the adjustment, 1 h at 20 = 20.
            // The two detail queries below return these parts separately.
            Assert.Equal(30f + 20f, float.Parse(annaRow["Salary"].ToString()));
            Assert.Equal("Female", annaRow["GenderName"]);
            Assert.Equal(0, int.Parse(report.Select("UserID = 2")[0]["Duration"].ToString()));

            DataTable detail = new ReportDetail().GetDatas(string.Format("where [Duration] > 0 and [UserID] = {0} and ([CheckInDate] >= {1} and [CheckInDate] <= {2}) and ([CheckOutDate] >= {1} and [CheckOutDate] <= {2})", 1, periodStart, periodEnd), Conn);
            Assert.Equal(30f, float.Parse(detail.Rows[0]["Salary"].ToString()));
            DataTable periods = new ReportDetail().GetPayPeriodsDatas(string.Format("where pp.[UserID] = {0} and pp.[DateExpired] >= {1} and pp.[DateExpired] <= {2}", 1, periodStart, periodEnd), Conn);
            Assert.Equal(20f, float.Parse(periods.Rows[0]["Salary"].ToString()));
        }

        [Fact]
        public void ReportFiltersByPayeeTypeAndLeavesOutClocksOfOtherPeriods()
        {
            AddUser(1, "anna");
            ClockOutAsTheScreenDoes(ClockIn(1, Timestamp(20, 9)), Timestamp(20, 10));
            string filterSearch = string.Format("where  u.[PayeeTypeID] = {0} and (u.UserID like '%{1}%' or u.[Code] like '%{2}%' or u.[Username] like '%{3}%' or u.[FirstName] like '%{4}%' or u.[LastName] like '%{5}%') ", 1, "ann", "ann", "ann", "ann", "ann");
            // The pay-period filter admits only DateExpired 0 or 1. The zero Duration shows the
            // day-20 clock is not counted, yet anna's row is still returned, with Salary 0.
            DataTable report = new Report().GetDatas(filterSearch, FilterClocks(), "where pp.[DateExpired] >= 0 and pp.[DateExpired] <= 1", Conn);
            Assert.Equal(0, int.Parse(report.Rows[0]["Duration"].ToString()));
            Assert.Equal(0f, float.Parse(report.Rows[0]["Salary"].ToString()));
            // Replace changes the payee type to 2, which matches no employee here, so the report
            // is empty.
            Assert.Empty(new Report().GetDatas(filterSearch.Replace("= 1", "= 2"), FilterClocks(), "", Conn).Rows);
        }

        [Fact]
        public void LateClockInAndEarlyClockOutAgainstTheShiftGiveWarnings()
        {
            // The default Monday shift runs 8:00-17:00 in seconds since midnight. The match below
            // relies on Timestamp(1, ...) falling on a Monday.
            SetDefaultMondayShift(8 * 3600, 17 * 3600);
            AddUser(1, "anna");
            ClockOutAsTheScreenDoes(ClockIn(1, Timestamp(1, 9)), Timestamp(1, 16));

            DataTable warnings = Warnings("ann");
            Assert.Equal(new[] { "come_in_late", "leave_early" }, warnings.Rows.Cast<DataRow>().Select(r => r["Warning"].ToString()));
            Assert.Equal(8 * 3600, int.Parse(warnings.Rows[0]["OpenTime"].ToString()));
            Assert.Equal(17 * 3600, int.Parse(warnings.Rows[0]["CloseTime"].ToString()));
            Assert.Equal("3600", warnings.Rows[1]["Value"]);
            Assert.Empty(Warnings("nobody").Rows);

            DataTable matched = new CheckWorkingTime().GetDatas(string.Format("where cwt.[CheckID] = {0}", 1), Conn);
            // The matched Duration is the 9:00-16:00 overlap, 25200 seconds.
            Assert.Equal(7 * 3600, double.Parse(matched.Rows[0]["Duration"].ToString()));
        }

        [Fact]
        public void ASecondClockInTheSameShiftRelabelsTheWarningsComeBackAndComeAway()
        {
            SetDefaultMondayShift(8 * 3600, 17 * 3600);
            AddUser(1, "anna");
            // Against the same 8:00-17:00 shift, the morning clock leaves 5 hours early and the
            // afternoon clock comes in 5 hours late. The second clock-out finds two rows for shift
            // 1 and relabels both warnings, so no come_in_late or leave_early remains.
            ClockOutAsTheScreenDoes(ClockIn(1, Timestamp(1, 8)), Timestamp(1, 12));
            ClockOutAsTheScreenDoes(ClockIn(1, Timestamp(1, 13)), Timestamp(1, 17));

            Assert.Equal(new[] { "come_away", "come_back" }, Warnings("").Rows.Cast<DataRow>().Select(r => r["Warning"].ToString()));
        }

        [Fact]
        public void NoShiftMatchesWhenTheDayIsNotWorkingOrTimesAreUnset()
        {
            AddUser(1, "anna");
            // This clock is made before any default Monday shift has times, so nothing matches.
            // The later 18:00-19:00 clock falls on a day marked not working.
            ClockOutAsTheScreenDoes(ClockIn(1, Timestamp(1, 9)), Timestamp(1, 16));
            SetDefaultMondayShift(8 * 3600, 17 * 3600);
            new WorkingTime().UpdateIsWorking(new RalreLor.WorkingTime { WeekDay = "Monday", UserID = -1, IsWorking = false }, Conn);
            ClockOutAsTheScreenDoes(ClockIn(1, Timestamp(1, 18)), Timestamp(1, 19));

            Assert.Empty(new CheckWorkingTime().GetDatas("", Conn).Rows);
            // With no rows at all, GetMaxCheckWorkingTimeID gives -1.
            Assert.Equal(-1, new CheckWorkingTime().GetMaxCheckWorkingTimeID("", Conn));
        }
    }
}
