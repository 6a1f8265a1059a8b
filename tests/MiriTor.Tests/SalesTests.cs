/*
 * Tests the period picker of the Sales page. Choosing a preset label writes the start and end both
 * into PreservedVariables and into the two datetime-local inputs. Typing into those inputs then
 * overwrites the preserved values.
 */
using Bunit;
using MiriTor.Pages;
using MiriTor.Utils;

namespace MiriTor.Tests
{
    public class SalesTests : PageTest
    {
        /// <summary>
        /// Opens the picker and clicks the one row whose whole text equals the label. Single throws
        /// if no row matches or if several do.
        /// </summary>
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
            // Both inputs carry seconds, so the expected values use the yyyy-MM-ddTHH:mm:ss form.
            Assert.Equal(start.ToString("yyyy-MM-ddTHH:mm:ss"), inputs[0].GetAttribute("value"));
            Assert.Equal(end.ToString("yyyy-MM-ddTHH:mm:ss"), inputs[1].GetAttribute("value"));
        }

        [Fact]
        public void LastMonthFillsBothDatesAndClosesThePopup()
        {
            var cut = ChoosePeriod("El mes pasado");

            var thisMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            // Start is midnight on the first of last month. End is one tick before the first of
            // this month, so the month's last day is included to its final tick. A test run in
            // June expects 1 May 00:00 up to one tick before 1 June.
            AssertPeriod(cut, thisMonth.AddMonths(-1), thisMonth.AddTicks(-1));
            Assert.Empty(cut.FindAll(".modal"));
        }

        [Fact]
        public void LastYearRunsToTheEndOf31December()
        {
            var cut = ChoosePeriod("El año pasado");

            var thisYear = new DateTime(DateTime.Now.Year, 1, 1);
            // Start is 1 January of last year. End is one tick before 1 January of this year,
            // which is the very end of 31 December.
            AssertPeriod(cut, thisYear.AddYears(-1), thisYear.AddTicks(-1));
        }

        [Fact]
        public void TypedDatesReachPreservedVariables()
        {
            var cut = ChoosePeriod("El mes pasado");

            // As the browser does: the input event, then the change event, both with seconds.
            void Type(int field, string value)
            {
                cut.FindAll("input[type=datetime-local]")[field].Input(value);
                cut.FindAll("input[type=datetime-local]")[field].Change(value);
            }

            Type(0, "2025-03-01T08:30:00");
            Type(1, "2025-04-15T20:00:00");

            // The typed values replace the ones the preset filled in, seconds included.
            Assert.Equal(new DateTime(2025, 3, 1, 8, 30, 0), PreservedVariables.preservedStartDateTime);
            Assert.Equal(new DateTime(2025, 4, 15, 20, 0, 0), PreservedVariables.preservedEndDateTime);
        }
    }
}
