/*
 * Checks that a shift item's Title stays its label while either time is -1 and becomes an hh:mm -
 * hh:mm range once both are set.
 */
using RalreLor;
using Xunit;

namespace Tests
{
    public class WorkingShiftItemTests
    {
        [Fact]
        public void TitleShowsTheTimesOnceBothAreSet()
        {
            var item = new WorkingShiftItem("add", 1, -1, -1);
            Assert.Equal("add", item.Title);
            item.OpenTime = 8 * 3600;
            Assert.Equal("add", item.Title);
            item.CloseTime = 17 * 3600 + 30 * 60;
            Assert.Equal("08:00 - 17:30", item.Title);
        }
    }
}
