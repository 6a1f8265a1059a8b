/*
 * Tests choosing terminals and the ViewData sales report. Clicking a terminal row adds it to
 * PreservedVariables and clicking again removes it, each time invoking a JS function. ViewData
 * renders the stub's per-terminal table for the chosen terminals and period. With nothing chosen
 * it still finishes loading and shows no table.
 */
using Bunit;
using MiriTor.Models;
using MiriTor.Pages;
using MiriTor.Utils;

namespace MiriTor.Tests
{
    public class TerminalTests : PageTest
    {
        [Fact]
        public async Task ClickingATerminalChoosesItAndClickingAgainLeavesIt()
        {
            // No SignIn here, since the stub's terminal search checks no token.
            var cut = Render<SelectTerminals>();
            cut.WaitForAssertion(() => Assert.Empty(cut.FindAll("#loading-element")));
            Assert.Equal(4, cut.FindAll(".row.mx-2").Count);

            // The selector is written as [id='2'] because a CSS id selector cannot start with a
            // digit, so #2 would be invalid.
            await cut.InvokeAsync(() => cut.Find("[id='2']").Click());
            Assert.Equal("TPV Terraza", PreservedVariables.preservedResultTerminals.Single().descripcion);
            JSInterop.VerifyInvoke("SelectTerminal");

            await cut.InvokeAsync(() => cut.Find("[id='2']").Click());
            Assert.Empty(PreservedVariables.preservedResultTerminals);
            JSInterop.VerifyInvoke("UnselectTerminal");
        }

        [Fact]
        public async Task ViewDataShowsTheSalesOfTheChosenTerminalsWithinThePeriod()
        {
            await SignIn();
            PreservedVariables.preservedResultTerminals.Add(new SelectedTerminals { id = 1, descripcion = "TPV Barra" });
            PreservedVariables.preservedResultTerminals.Add(new SelectedTerminals { id = 2, descripcion = "TPV Terraza" });
            var lastYear = DateTime.Now.Year - 1;
            PreservedVariables.preservedStartDateTime = new DateTime(lastYear, 1, 1);
            // The end stops at 23:59 and the stub keeps only sales at or before it, so a sale in
            // the year's last minute would fall outside the period.
            PreservedVariables.preservedEndDateTime = new DateTime(lastYear, 12, 31, 23, 59, 0);

            var cut = Render<ViewData>();

            // Subtracting one drops the header row, leaving two terminal rows and the total row.
            cut.WaitForAssertion(() => Assert.Equal(3, cut.FindAll("tr").Count - 1));
            var rows = cut.FindAll("tr").Select(row => string.Join("|", row.Children.Select(cell => cell.TextContent))).ToList();
            // Each row joins its cells with "|". The Total row sums the two terminals: 3 + 2 = 5
            // sales and 85.90 + 42.90 = 128.80.
            Assert.Equal(new[] { "TPV Barra|3|85.90", "TPV Terraza|2|42.90", "Total|5|128.80" }, rows.Skip(1));
        }

        [Fact]
        public async Task ViewDataOpenedWithNoTerminalChosenFinishesLoading()
        {
            await SignIn();

            var cut = Render<ViewData>();

            cut.WaitForAssertion(() => Assert.Empty(cut.FindAll("#loading-element")));
            Assert.Empty(cut.FindAll("tr"));
        }
    }
}
