/*
 * Runs position and pay-period operations against the fresh database from TestDatabase, which
 * holds one seeded position named Staff. The tests check the row counts that Insert, Update and
 * Delete return, read rows back through GetDatas, and pass the same condition strings the program
 * builds.
 */
using System.Data;
using TST_ConnectDB;
using Xunit;

namespace Tests
{
    public class PositionAndPayPeriodTests : TestDatabase
    {
        private readonly Position position = new Position();
        private readonly PayPeriods payPeriods = new PayPeriods();

        /// <summary>
        /// Builds the duplicate-name condition: a name matches when it is equal and the row is not
        /// _positionID, and passing 0 compares against every row. Apostrophes are doubled so that a
        /// name such as Chef's aide stays one SQL string literal.
        /// </summary>
        private bool IsPositionExist(string _name, int _positionID)
        {
            return position.IsPositionExist(string.Format("where [PositionName] = '{0}' and [PositionID] != {1}", _name.Replace("'", "''"), _positionID), Conn);
        }

        [Fact]
        public void PositionIsAddedRenamedCheckedAndDeleted()
        {
            Assert.False(IsPositionExist("Cook", 0));
            int cookID = position.Insert("Cook", Conn);
            // Lower-case cook still finds Cook, so the test expects the name comparison to ignore
            // case.
            Assert.True(IsPositionExist("cook", 0));
            // With cookID excluded, no other Cook is left, which lets a position keep its own name
            // when it is edited.
            Assert.False(IsPositionExist("Cook", cookID));
            Assert.True(IsPositionExist("Staff", cookID));

            Assert.Equal(1, position.Update(cookID, "Chef's aide", Conn));
            Assert.True(IsPositionExist("Chef's aide", 0));
            Assert.Equal(1, position.Delete(cookID, Conn));
            // A second delete of the same ID affects no rows and returns 0 instead of failing.
            Assert.Equal(0, position.Delete(cookID, Conn));
            Assert.Single(position.GetDatas(Conn).Rows);
            // Only Staff is left now, and inserting it in other casing is expected to raise a
            // database error instead of returning an ID.
            Assert.ThrowsAny<System.Data.Common.DbException>(() => position.Insert("STAFF", Conn));
        }

        [Fact]
        public void DeletingAHeldPositionKeepsItsEmployeesListed()
        {
            AddUser(1, "anna");
            // Position 1 is the one AddUser gives every test user. The listing must still return
            // the user, with an empty PositionName.
            Assert.Equal(1, position.Delete(1, Conn));

            DataRow row = new User().GetDatas("order by u.[Username]", Conn).Rows[0];
            Assert.Equal("anna", row["Username"]);
            Assert.Equal("", row["PositionName"].ToString());
        }

        [Fact]
        public void PayPeriodIsCreatedCheckedForDuplicatesAndEdited()
        {
            AddUser(1, "anna");
            var payPeriod = new RalreLor.PayPeriods { UserID = 1, AdjustedHour = 2.5f * 3600f, AdjustedRate = 12, DateExpired = Timestamp(31, 0) };
            // Update on a new object inserts it and writes the new PayPeriodID back onto it, as
            // the next assert shows.
            Assert.Equal(1, payPeriods.Update(payPeriod, Conn));
            Assert.True(payPeriod.PayPeriodID > 0);

            var other = new RalreLor.PayPeriods { UserID = 1, AdjustedHour = 3600, AdjustedRate = 10, DateExpired = Timestamp(31, 0) };
            // This is a second period for the same user and expiry date. The check excludes only
            // other's unsaved ID, so the saved row counts as a duplicate.
            string check = string.Format("where [UserID] = {0} and [DateExpired] = {1} and [PayPeriodID] != {2}", other.UserID, other.DateExpired, other.PayPeriodID);
            Assert.Single(payPeriods.CheckData(check, Conn).Rows);
            check = string.Format("where [UserID] = {0} and [DateExpired] = {1} and [PayPeriodID] != {2}", 1, payPeriod.DateExpired, payPeriod.PayPeriodID);
            Assert.Empty(payPeriods.CheckData(check, Conn).Rows);

            payPeriod.AdjustedRate = 20;
            Assert.Equal(1, payPeriods.Update(payPeriod, Conn));
            DataRow row = payPeriods.GetDatas("where u.[UserID] = 1", Conn).Rows[0];
            Assert.Equal("anna", row["Username"]);
            // AdjustedHour is stored in seconds, so 2.5 h × 3600 = 9000, and Salary is 2.5 h × the
            // edited rate 20 = 50.
            Assert.Equal(9000, int.Parse(row["AdjustedHour"].ToString()));
            Assert.Equal(50f, float.Parse(row["Salary"].ToString()));
        }

        [Fact]
        public void ExportTablesHaveTheColumnsTheExportWrites()
        {
            AddUser(1, "anna");
            Assert.Equal("UserID,Username,Code,Firstname,Lastname,Birthday,GenderID,PositionID,Phone,Email,Address,City,State,Zipcode,PayeeTypeID,HrsRate,OvertimeRate,IsActive,UseDefaultWorkingTime",
                Columns(new User().GetDatas(Conn)));
            Assert.Equal("CheckID,UserID,CheckInDate,CheckOutDate,Duration,HrsRate,IsOvertime,CheckInNote,CheckOutNote", Columns(new Clock().GetDatas(Conn)));
            Assert.Equal("PositionID,PositionName", Columns(position.GetDatas(Conn)));
            Assert.Equal("PayPeriodID,UserID,AdjustedHour,AdjustedRate,DateExpired", Columns(payPeriods.GetDatas(Conn)));
        }
    }
}
