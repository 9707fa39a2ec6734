using System.Data;
using TST_ConnectDB;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The paths the positions and pay periods pages take that PositionAndPayPeriodTests leaves out.
    /// </summary>
    public class PositionPayPeriodTests : TestDatabase
    {
        private readonly PayPeriods payPeriods = new PayPeriods();

        [Fact]
        public void DeletingAHeldPositionKeepsItsEmployeesListed()
        {
            AddUser(1, "anna");
            Assert.Equal(1, new Position().Delete(1, Conn));

            DataRow row = new User().GetDatas("order by u.[Username]", Conn).Rows[0];
            Assert.Equal("anna", row["Username"]);
            Assert.Equal("", row["PositionName"].ToString());
        }

        [Fact]
        public void TheSameExpiryDateIsAllowedForAnotherEmployee()
        {
            AddUser(1, "anna");
            AddUser(2, "bert");
            payPeriods.Update(new RalreLor.PayPeriods { UserID = 1, AdjustedHour = 3600, AdjustedRate = 10, DateExpired = Timestamp(15, 0) }, Conn);

            var payPeriod = new RalreLor.PayPeriods { UserID = 2, AdjustedHour = 7200, AdjustedRate = 10, DateExpired = Timestamp(15, 0) };
            string check = string.Format("where [UserID] = {0} and [DateExpired] = {1} and [PayPeriodID] != {2}", payPeriod.UserID, payPeriod.DateExpired, payPeriod.PayPeriodID);
            Assert.Empty(payPeriods.CheckData(check, Conn).Rows);
            Assert.Equal(1, payPeriods.Update(payPeriod, Conn));

            DataTable dataTable = payPeriods.GetDatas("order by pp.[DateExpired] desc, u.[Username]", Conn);
            Assert.Equal("anna,bert", string.Join(",", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<DataRow>(dataTable.Rows), r => r["Username"])));
            Assert.Equal(20f, System.Convert.ToSingle(dataTable.Rows[1]["Salary"]));
        }
    }
}
