using Bunit;
using MiriTor.Pages;
using MiriTor.Utils;

namespace MiriTor.Tests
{
    public class SalesTests : PageTest
    {
        private IRenderedComponent<Sales> ChoosePeriod(string label)
        {
            var cut = Render<Sales>();
            cut.Find("button.buttonSecondary").Click();
            cut.FindAll(".modal-body .row").Single(row => row.TextContent == label).Click();
            return cut;
        }

        private static void AssertPeriod(IRenderedComponent<Sales> cut, DateTime start, DateTime end)
        {
            Assert.Equal(start, PreservedVariables.preservedStartDateTime);
            Assert.Equal(end, PreservedVariables.preservedEndDateTime);
            var inputs = cut.FindAll("input[type=datetime-local]");
            Assert.Equal(start.ToString("yyyy-MM-ddTHH:mm:ss"), inputs[0].GetAttribute("value"));
            Assert.Equal(end.ToString("yyyy-MM-ddTHH:mm:ss"), inputs[1].GetAttribute("value"));
        }

        [Fact]
        public void LastMonthFillsBothDatesAndClosesThePopup()
        {
            var cut = ChoosePeriod("El mes pasado");

            var thisMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            AssertPeriod(cut, thisMonth.AddMonths(-1), thisMonth.AddTicks(-1));
            Assert.Empty(cut.FindAll(".modal"));
        }
    }
}
