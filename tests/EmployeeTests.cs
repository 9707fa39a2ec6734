using System.Data;
using TST_ConnectDB;
using Xunit;

namespace Tests
{
    public class EmployeeTests : TestDatabase
    {
        private readonly User user = new User();

        [Fact]
        public void AddedEmployeeIsFoundByUsernameAndByCode()
        {
            Assert.Equal(-1, user.GetMaxUserID("", Conn));
            AddUser(1, "anna", "A001");
            AddUser(7, "bert");

            Assert.Equal(7, user.GetMaxUserID("", Conn));
            Assert.Single(user.GetData(string.Format("where u.[Username] like '{0}'", "ANNA"), Conn).Rows);
            Assert.Single(user.GetData(string.Format("where u.[Code] like '{0}'", "A001"), Conn).Rows);
            Assert.Empty(user.GetData(string.Format("where u.[Code] like '{0}'", "B002"), Conn).Rows);

            DataRow row = user.GetDatas(string.Format("where [Username] like '{0}'", "bert"), Conn).Rows[0];
            Assert.Equal(7, int.Parse(row["UserID"].ToString()));
            Assert.Equal("Female", row["GenderName"]);
            Assert.Equal("Staff", row["PositionName"]);
            Assert.Equal("Hourly", row["PayeeTypeName"]);
            Assert.True(bool.Parse(row["UseDefaultWorkingTime"].ToString()));
        }

        [Fact]
        public void DuplicateUsernameOrCodeIsRefused()
        {
            AddUser(1, "anna", "A001");
            Assert.ThrowsAny<System.Data.Common.DbException>(() => AddUser(2, "Anna"));
            Assert.ThrowsAny<System.Data.Common.DbException>(() => AddUser(3, "carl", "A001"));
            AddUser(4, "dora", "");
            AddUser(5, "emil", "");
            Assert.Equal(3, user.GetDatas("", Conn).Rows.Count);
        }

        [Fact]
        public void LoginFindsOnlyTheActiveEmployeeWithThatPassword()
        {
            AddUser(1, "anna");
            AddUser(2, "bert", _isActive: false);
            Assert.Single(user.LoginSystem("ANNA", "pw", Conn).Rows);
            Assert.Empty(user.LoginSystem("anna", "wrong", Conn).Rows);
            Assert.Empty(user.LoginSystem("bert", "pw", Conn).Rows);
            Assert.Empty(user.LoginSystem("nobody", "pw", Conn).Rows);
        }

        [Fact]
        public void ChangedPasswordIsCheckedAsTheScreenDoes()
        {
            AddUser(1, "anna");
            Assert.Equal(1, user.Update("anna", "newhash", Conn));
            Assert.Equal(0, user.Update("nobody", "newhash", Conn));
            Assert.Single(user.GetData("where u.[Username] like 'anna' and u.[Password] = 'newhash'", Conn).Rows);
        }

        [Fact]
        public void WorkingTimeIsStoredPerWeekdayAndShiftAndCopiedFromAnother()
        {
            AddUser(1, "anna");
            var workingTime = new WorkingTime();
            var monday = new RalreLor.WorkingTime("add") { WeekDay = "Monday", UserID = 1, IsWorking = true };
            for (int shift = 1; shift <= 4; shift++)
                workingTime.InsertWorkingShift(monday, new RalreLor.WorkingShiftItem("add", shift, -1, -1), Conn);

            monday.WorkingShiftItem2.OpenTime = 13 * 3600;
            monday.WorkingShiftItem2.CloseTime = 17 * 3600;
            workingTime.UpdateWorkingShift(monday, monday.WorkingShiftItem2, Conn);
            monday.IsWorking = false;
            workingTime.UpdateIsWorking(monday, Conn);
            user.Update(1, false, Conn);

            DataTable dt = workingTime.GetDatas("where wt.[UserID] = 1 and wt.[WeekDay] = 'Monday'", Conn);
            Assert.Equal(4, dt.Rows.Count);
            Assert.Equal("46800", dt.Select("WorkingShift = 2")[0]["OpenTime"].ToString());
            Assert.All(dt.Select(), r => Assert.False(System.Convert.ToBoolean(r["IsWorking"])));
            Assert.False(bool.Parse(user.GetData("where u.[UserID] = '1'", Conn).Rows[0]["UseDefaultWorkingTime"].ToString()));

            DataTable others = user.GetUsersHasWorkingTime("where (u.[Firstname] like '%%' or u.[Lastname] like '%%') and u.[UserID] != 2", Conn);
            Assert.Equal("First1", others.Rows[0]["Firstname"]);
            Assert.Single(others.Rows);
        }
    }
}
