/*
 * Covers the User and Clock calls behind the clock page.
 */
using System.Data;
using TST_ConnectDB;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The data steps of the clock page: find the employee, refuse a second clock-in while one is
    /// open, and close the open clock with the note, rate and overtime flag.
    /// </summary>
    public class ClockPageTests : TestDatabase
    {
        private readonly User user = new User();
        private readonly Clock clock = new Clock();

        [Fact]
        public void EmployeeIsFoundByUsernameInAnyCaseByTheExactCodeOrByUserID()
        {
            AddUser(1, "anna", "A_1");
            AddUser(2, "bert");

            // The username lookup ignores case but takes the text literally, so "an%" matches
            // nobody.
            DataRow anna = user.GetDataByUsername("ANNA", Conn).Rows[0];
            Assert.Equal(1, int.Parse(anna["UserID"].ToString()));
            Assert.Equal("pw", anna["Password"]);
            Assert.True(bool.Parse(anna["IsActive"].ToString()));
            Assert.Empty(user.GetDataByUsername("an%", Conn).Rows);

            // A code must match exactly: % is not a wildcard, and an empty code finds nobody.
            Assert.Single(user.GetDataByCode("A_1", Conn).Rows);
            Assert.Empty(user.GetDataByCode("A%1", Conn).Rows);
            Assert.Empty(user.GetDataByCode("", Conn).Rows);
            Assert.Equal("bert", user.GetDataByUserID(2, Conn).Rows[0]["Username"]);
        }

        [Fact]
        public void AnOpenClockOfAnEarlierDayBlocksASecondClockInUntilItIsClockedOut()
        {
            AddUser(1, "anna", _hrsRate: 10);
            AddUser(2, "bert");
            ClockIn(1, Timestamp(1, 9));

            DataTable open = clock.GetOpenCheck(1, Conn);
            Assert.Single(open.Rows);
            Assert.Empty(clock.GetOpenCheck(2, Conn).Rows);

            var anna = new RalreLor.Clock
            {
                CheckID = int.Parse(open.Rows[0]["CheckID"].ToString()), UserID = 1,
                CheckInDate = double.Parse(open.Rows[0]["CheckInDate"].ToString()),
                CheckOutDate = Timestamp(2, 10), CheckOutNote = "out", HrsRate = 15, IsOvertime = true,
            };
            // CheckOut writes the given note, rate and overtime flag onto the open row and keeps
            // the note stored at clock-in.
            clock.CheckOut(anna, Conn);
            Assert.Empty(clock.GetOpenCheck(1, Conn).Rows);

            DataRow row = clock.GetDatas("where c.[UserID] = 1", Conn).Rows[0];
            // Day 1 09:00 to day 2 10:00 is 25 hours, or 90000 seconds, so a clock left open
            // overnight is closed with the whole span.
            Assert.Equal(25 * 3600, int.Parse(row["Duration"].ToString()));
            Assert.Equal("in", row["CheckInNote"]);
            Assert.Equal("out", row["CheckOutNote"]);
            Assert.Equal(15, double.Parse(row["HrsRate"].ToString()));
            Assert.True(bool.Parse(row["IsOvertime"].ToString()));
        }
    }
}
