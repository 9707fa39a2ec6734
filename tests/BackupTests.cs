using System.Data;
using TST_ConnectDB;
using Xunit;

namespace Tests
{
    public class BackupTests : TestDatabase
    {
        /// <summary>
        /// The Excel export double.Parses the check's dates and duration and the employee's
        /// birthday; a check not yet clocked out must still give numbers (0 shows "no check out").
        /// </summary>
        [Fact]
        public void ACheckNotClockedOutExportsZeroOutDateAndDuration()
        {
            AddUser(1, "anna");
            ClockIn(1, Timestamp(2, 8));

            DataRow check = new Clock().GetDatas(Conn).Rows[0];
            Assert.Equal(0.0, double.Parse(check["CheckOutDate"].ToString()));
            Assert.Equal(0.0, double.Parse(check["Duration"].ToString()));
            Assert.Equal("", check["CheckOutNote"].ToString());
            Assert.Equal(0.0, double.Parse(new User().GetDatas(Conn).Rows[0]["Birthday"].ToString()));
        }
    }
}
