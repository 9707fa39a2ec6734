/*
 * Tests the User and WorkingTime calls behind the employee screens: adding and finding employees,
 * the uniqueness of username and code, login, password and profile edits, and per-weekday working
 * shifts. Private helpers repeat a screen's own query or write sequence: Taken, CreateWorkingTimes
 * and the copy loop. The tests can then check what those steps leave in the database. Working
 * times are rows per user, weekday and shift 1 to 4. UserID -1 holds the default set, and -1 in
 * OpenTime or CloseTime marks an unset time.
 */
using System;
using System.Data;
using System.Linq;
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
            // On an empty table GetMaxUserID gives -1. After ids 1 and 7 it gives 7, the highest
            // id rather than the row count.
            Assert.Equal(-1, user.GetMaxUserID("", Conn));
            AddUser(1, "anna", "A001");
            AddUser(7, "bert");

            Assert.Equal(7, user.GetMaxUserID("", Conn));
            // like with no wildcard still matches "ANNA" to anna, ignoring case.
            Assert.Single(user.GetData(string.Format("where u.[Username] like '{0}'", "ANNA"), Conn).Rows);
            Assert.Single(user.GetData(string.Format("where u.[Code] like '{0}'", "A001"), Conn).Rows);
            Assert.Empty(user.GetData(string.Format("where u.[Code] like '{0}'", "B002"), Conn).Rows);

            DataRow row = user.GetDatas(string.Format("where [Username] = '{0}'", "bert"), Conn).Rows[0];
            Assert.Equal(7, int.Parse(row["UserID"].ToString()));
            // These are the joined names of AddUser's default gender, position and payee type.
            Assert.Equal("Female", row["GenderName"]);
            Assert.Equal("Staff", row["PositionName"]);
            Assert.Equal("Hourly", row["PayeeTypeName"]);
            Assert.True(bool.Parse(row["UseDefaultWorkingTime"].ToString()));

            // PersonalMenuPageUC's lookup of the logged-in employee: an underscore is no wildcard.
            AddUser(8, "b_rt");
            // With = the underscore is literal, so only b_rt matches and bert does not.
            Assert.Equal("8", user.GetDatas(string.Format("where [Username] = '{0}'", "b_rt"), Conn).Rows.Cast<DataRow>().Single()["UserID"].ToString());
        }

        [Fact]
        public void DuplicateUsernameOrCodeIsRefused()
        {
            AddUser(1, "anna", "A001");
            // Usernames are unique regardless of case, and codes are unique, but an empty code may
            // be shared, as dora and emil show. The refused rows are not stored, so 3 remain.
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
            // Login ignores the username's case but needs the exact password and an active
            // employee.
            Assert.Single(user.LoginSystem("ANNA", "pw", Conn).Rows);
            Assert.Empty(user.LoginSystem("anna", "wrong", Conn).Rows);
            Assert.Empty(user.LoginSystem("bert", "pw", Conn).Rows);
            Assert.Empty(user.LoginSystem("nobody", "pw", Conn).Rows);
        }

        [Fact]
        public void ChangedPasswordIsCheckedAsTheScreenDoes()
        {
            AddUser(1, "anna");
            // Update by username returns the number of rows changed: 1 for anna, 0 for an unknown
            // name.
            Assert.Equal(1, user.Update("anna", "newhash", Conn));
            Assert.Equal(0, user.Update("nobody", "newhash", Conn));
            Assert.Single(user.GetData("where u.[Username] = 'anna' and u.[Password] = 'newhash'", Conn).Rows);
        }

        [Fact]
        public void WorkingTimeIsStoredPerWeekdayAndShiftAndCopiedFromAnother()
        {
            AddUser(1, "anna");
            var workingTime = new WorkingTime();
            var monday = new RalreLor.WorkingTime("add") { WeekDay = "Monday", UserID = 1, IsWorking = true };
            for (int shift = 1; shift <= 4; shift++)
                workingTime.InsertWorkingShift(monday, new RalreLor.WorkingShiftItem("add", shift, -1, -1), Conn);

            // 13:00 is 46800 seconds.
            monday.WorkingShiftItem2.OpenTime = 13 * 3600;
            monday.WorkingShiftItem2.CloseTime = 17 * 3600;
            workingTime.UpdateWorkingShift(monday, monday.WorkingShiftItem2, Conn);
            monday.IsWorking = false;
            // UpdateIsWorking applies to the whole day, so all four Monday rows turn False.
            workingTime.UpdateIsWorking(monday, Conn);
            // This call clears the employee's UseDefaultWorkingTime flag.
            user.Update(1, false, Conn);

            DataTable dt = workingTime.GetDatas("where wt.[UserID] = 1 and wt.[WeekDay] = 'Monday'", Conn);
            Assert.Equal(4, dt.Rows.Count);
            Assert.Equal("46800", dt.Select("WorkingShift = 2")[0]["OpenTime"].ToString());
            Assert.All(dt.Select(), r => Assert.False(System.Convert.ToBoolean(r["IsWorking"])));
            Assert.False(bool.Parse(user.GetData("where u.[UserID] = '1'", Conn).Rows[0]["UseDefaultWorkingTime"].ToString()));

            // '%%' matches any name, so the filter reduces to UserID != 2 and returns anna, whose
            // first name AddUser set to First1.
            DataTable others = user.GetUsersHasWorkingTime("where (u.[Firstname] like '%%' or u.[Lastname] like '%%') and u.[UserID] != 2", Conn);
            Assert.Equal("First1", others.Rows[0]["Firstname"]);
            Assert.Single(others.Rows);
        }

        /// <summary>
        /// The employee page's list query and, after an add, its query for the one new row.
        /// </summary>
        [Fact]
        public void EmployeeListKeepsInactiveEmployeesAndOnesWithNoPickedLists()
        {
            AddUser(2, "bert", _isActive: false);
            // Inserted with only a username, first name and active flag. No gender is joined, so
            // GenderName reads empty and Birthday reads 0, yet the row is still listed.
            new User().Insert(new RalreLor.User(1) { Username = "anna", FirstName = "Anna", IsActive = true }, Conn);

            DataTable list = user.GetDatas("order by u.[UserID]", Conn);
            Assert.Equal(new[] { "anna", "bert" }, list.Rows.Cast<DataRow>().Select(r => r["Username"].ToString()));
            Assert.Equal("", list.Rows[0]["GenderName"].ToString());
            Assert.Equal(0.0, double.Parse(list.Rows[0]["Birthday"].ToString()));
            Assert.False(bool.Parse(list.Rows[1]["IsActive"].ToString()));

            // The next id is the highest plus one, here 3.
            int newUserID = user.GetMaxUserID("", Conn) + 1;
            AddUser(newUserID, "carl");
            Assert.Equal("carl", user.GetDatas(string.Format("where u.[UserID] = {0}", newUserID), Conn).Rows.Cast<DataRow>().Single()["Username"]);
        }

        /// <summary>
        /// NewEmployeePopupUC's checks: the trimmed text, quotes doubled, matched whole in any case, the form's UserID left out.
        /// </summary>
        private bool Taken(string _column, string _text, int _userID = 0)
        {
            // For example, " O'NEIL " becomes O''NEIL in the literal and matches o'neil under
            // nocase. A _userID of 0 excludes no one here, while an edit passes the employee's own
            // id.
            return user.GetData(string.Format("where u.[{0}] = '{1}' collate nocase and u.[UserID] <> {2}", _column, _text.Trim().Replace("'", "''"), _userID), Conn).Rows.Count > 0;
        }

        [Fact]
        public void NewEmployeeChecksRefuseATakenUsernameOrCodeWhateverTheCaseOrQuotes()
        {
            AddUser(1, "o'neil", "Ab-01");
            Assert.True(Taken("Username", " O'NEIL "));
            Assert.True(Taken("Code", "ab-01"));
            // The apostrophe is kept, so oneil counts as a different name.
            Assert.False(Taken("Username", "oneil"));
            Assert.False(Taken("Code", "Ab-02"));
        }

        /// <summary>
        /// The Employees page's edit: the form's checks leave the employee out, and its empty password box keeps the stored one.
        /// </summary>
        [Fact]
        public void EditedEmployeeIsStoredAndKeepsThePasswordUnlessANewOneIsTyped()
        {
            var anna = AddUser(1, "anna");
            AddUser(2, "bert");
            // With UserID 1 excluded, anna's own name is free but bert's is taken.
            Assert.False(Taken("Username", "anna", 1));
            Assert.True(Taken("Username", "bert", 1));

            anna.FirstName = "Ann";
            anna.HrsRate = 12;
            anna.IsActive = false;
            // An empty Password leaves the stored pw unchanged.
            anna.Password = "";
            Assert.Equal(1, user.Update(anna, Conn));
            DataRow row = user.GetData("where u.[UserID] = 1", Conn).Rows[0];
            Assert.Equal("Ann", row["FirstName"]);
            Assert.Equal(12.0, Convert.ToDouble(row["HrsRate"]));
            // IsActive reads back as the text "False".
            Assert.Equal("False", row["IsActive"]);
            Assert.Equal("pw", row["Password"]);

            anna.IsActive = true;
            anna.Password = "newhash";
            user.Update(anna, Conn);
            // The new password works, and bert's login is unaffected.
            Assert.Single(user.LoginSystem("anna", "newhash", Conn).Rows);
            Assert.Single(user.LoginSystem("bert", "pw", Conn).Rows);
        }

        /// <summary>
        /// What PersonalWorkingTimePopupUC.LoadWorkingTimes writes for an employee with no rows yet.
        /// </summary>
        private RalreLor.WorkingTime[] CreateWorkingTimes(int _userID)
        {
            var workingTime = new WorkingTime();
            // Enum.GetNames gives Sunday through Saturday in DayOfWeek order, so
            // days[(int)DayOfWeek.X] is that weekday. Each day gets four shifts, 28 rows per
            // employee.
            var days = Enum.GetNames(typeof(DayOfWeek)).Select(d => new RalreLor.WorkingTime("add") { WeekDay = d, UserID = _userID, IsWorking = true }).ToArray();
            foreach (var day in days)
                foreach (var shift in new[] { day.WorkingShiftItem1, day.WorkingShiftItem2, day.WorkingShiftItem3, day.WorkingShiftItem4 })
                    workingTime.InsertWorkingShift(day, shift, Conn);
            return days;
        }

        private DataRow Shift(int _userID, string _weekDay, int _workingShift)
        {
            return new WorkingTime().GetDatas(string.Format("where wt.[UserID] = {0} and wt.[WeekDay] = '{1}'", _userID, _weekDay), Conn).Select("WorkingShift = " + _workingShift)[0];
        }

        [Fact]
        public void AShiftEditTouchesOnlyThatEmployeeWeekdayAndShift()
        {
            AddUser(1, "anna");
            AddUser(2, "bert");
            var anna = CreateWorkingTimes(1);
            CreateWorkingTimes(2);
            Assert.Equal(7 * 4, new WorkingTime().GetDatas("where wt.[UserID] = 1", Conn).Rows.Count);

            var tuesday = anna[(int)DayOfWeek.Tuesday];
            tuesday.WorkingShiftItem3.OpenTime = 18 * 3600;
            tuesday.WorkingShiftItem3.CloseTime = 22 * 3600;
            new WorkingTime().UpdateWorkingShift(tuesday, tuesday.WorkingShiftItem3, Conn);
            anna[(int)DayOfWeek.Friday].IsWorking = false;
            new WorkingTime().UpdateIsWorking(anna[(int)DayOfWeek.Friday], Conn);

            // 18:00 is 64800 seconds. Only anna's Tuesday shift 3 changed; her other shifts and
            // days, bert's and the default (-1) rows keep -1.
            Assert.Equal("64800", Shift(1, "Tuesday", 3)["OpenTime"].ToString());
            Assert.Equal("-1", Shift(1, "Tuesday", 2)["OpenTime"].ToString());
            Assert.Equal("-1", Shift(1, "Monday", 3)["OpenTime"].ToString());
            Assert.Equal("-1", Shift(2, "Tuesday", 3)["OpenTime"].ToString());
            Assert.Equal("-1", Shift(-1, "Tuesday", 3)["OpenTime"].ToString());
            // The Friday flag turns False for all of anna's Friday shifts but not for bert's.
            Assert.Equal("False", Shift(1, "Friday", 4)["IsWorking"]);
            Assert.Equal("True", Shift(1, "Thursday", 1)["IsWorking"]);
            Assert.Equal("True", Shift(2, "Friday", 4)["IsWorking"]);
        }

        [Fact]
        public void CopyingTheDefaultWorkingTimeReplacesTheEmployeesOwn()
        {
            // The default Sunday is set not working and the default Monday shift 1 is set to
            // 8:00-12:00 before anna gets her own week.
            var sunday = new RalreLor.WorkingTime("add") { WeekDay = "Sunday", UserID = -1, IsWorking = false };
            new WorkingTime().UpdateIsWorking(sunday, Conn);
            SetDefaultMondayShift(8 * 3600, 12 * 3600);

            AddUser(1, "anna");
            var days = CreateWorkingTimes(1);
            days[(int)DayOfWeek.Monday].WorkingShiftItem2.OpenTime = 13 * 3600;
            days[(int)DayOfWeek.Monday].WorkingShiftItem2.CloseTime = 17 * 3600;
            new WorkingTime().UpdateWorkingShift(days[(int)DayOfWeek.Monday], days[(int)DayOfWeek.Monday].WorkingShiftItem2, Conn);

            // PersonalWorkingTimePopupUC.CopyWorkingTime(-1)
            foreach (var day in days)
            {
                DataTable dt = new WorkingTime().GetDatas(string.Format("where wt.[UserID] = {0} and wt.[WeekDay] = '{1}'", -1, day.WeekDay), Conn);
                // The day's IsWorking is read from shift 1's row of the default set.
                day.IsWorking = bool.Parse(dt.Select("WorkingShift = 1")[0]["IsWorking"].ToString());
                var shifts = new[] { day.WorkingShiftItem1, day.WorkingShiftItem2, day.WorkingShiftItem3, day.WorkingShiftItem4 };
                for (int i = 0; i < 4; i++)
                {
                    DataRow row = dt.Select("WorkingShift = " + (i + 1))[0];
                    shifts[i].OpenTime = double.Parse(row["OpenTime"].ToString());
                    shifts[i].CloseTime = double.Parse(row["CloseTime"].ToString());
                    // Each of the four shifts is overwritten with the default times, so anna's
                    // 13:00-17:00 second shift goes back to -1. UpdateIsWorking is not called
                    // here, so the Sunday assertion below checks that UpdateWorkingShift also
                    // stores the day's flag.
                    new WorkingTime().UpdateWorkingShift(day, shifts[i], Conn);
                }
            }

            // 12:00 is 43200 seconds.
            Assert.Equal("43200", Shift(1, "Monday", 1)["CloseTime"].ToString());
            Assert.Equal("-1", Shift(1, "Monday", 2)["OpenTime"].ToString());
            Assert.All(new WorkingTime().GetDatas("where wt.[UserID] = 1 and wt.[WeekDay] = 'Sunday'", Conn).Select(), r => Assert.Equal("False", r["IsWorking"]));
            Assert.Equal("True", Shift(1, "Saturday", 3)["IsWorking"]);
        }
    }
}
