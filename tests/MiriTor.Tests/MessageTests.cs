/*
 * Tests TpvMessage and MessageHistory against the stub server. Sending reaches both preset
 * terminals and shows up in the history. An empty text is refused. Eleven sends fill two history
 * pages that can be paged both ways. Each send stores one message per terminal, and the stub lists
 * them newest first.
 */
using Bunit;
using Microsoft.Maui.Storage;
using MiriTor.Models;
using MiriTor.Pages;
using MiriTor.Utils;

namespace MiriTor.Tests
{
    public class MessageTests : PageTest
    {
        /// <summary>
        /// The base PageTest constructor runs first and clears the preserved terminal list, so
        /// these two terminals are added to an empty list. That makes every test here send to
        /// terminals 1 and 3.
        /// </summary>
        public MessageTests()
        {
            PreservedVariables.preservedResultTerminals.Add(new SelectedTerminals { id = 1, descripcion = "TPV Barra" });
            PreservedVariables.preservedResultTerminals.Add(new SelectedTerminals { id = 3, descripcion = "TPV Comedor" });
        }

        [Fact]
        public async Task SendingAMessageReachesEveryChosenTerminalAndTheHistory()
        {
            await SignIn();
            var cut = Render<TpvMessage>();
            cut.Find("textarea").Change("Cerramos a las 22:00");
            cut.Find("button.d-flex").Click();

            cut.WaitForAssertion(() => Assert.Contains("El mensaje se envió a los terminales: TPV Barra,TPV Comedor", cut.Markup));
            // A successful send resets the preserved text to an empty string, not to null.
            Assert.Equal(string.Empty, PreservedVariables.preservedMessageText);

            var history = Render<MessageHistory>();
            // One send to two terminals gives two entries. They are stored for terminal 1 and then
            // terminal 3, and reversed for display, so TPV Comedor's entry comes first.
            history.WaitForAssertion(() => Assert.Equal(2, history.FindAll(".m-2.p-2").Count));
            Assert.Contains("TPV Comedor", history.FindAll(".m-2.p-2")[0].TextContent);
            Assert.Contains(Email, history.FindAll(".m-2.p-2")[1].TextContent);
        }

        [Fact]
        public void AnEmptyMessageIsRefused()
        {
            var cut = Render<TpvMessage>();
            // This test has no SignIn, and the refusal text is checked straight after the click
            // without waiting.
            cut.Find("button.d-flex").Click();

            Assert.Contains("No es posible enviar un mensaje sin texto", cut.Markup);
        }

        [Fact]
        public async Task TheHistoryPagesForwardAndBack()
        {
            await SignIn();
            for (var i = 1; i <= 11; i++)
            {
                // Eleven sends to "1,3" store 22 messages. With 20 per page the stub reports (22 +
                // 20 - 1) / 20 = 2 pages: the newest 20 on page 1 and the oldest 2 on page 2.
                await Utilities.MakeRequestAsync("/api/telveto/send-message-tpv", HttpMethod.Post, new { IdTerminales = "1,3", Message = $"Aviso {i}" }, await SecureStorage.GetAsync("token"));
            }

            var cut = Render<MessageHistory>();
            cut.WaitForAssertion(() => Assert.Contains("Página: 1 de 2", cut.Markup));
            Assert.Equal(20, cut.FindAll(".m-2.p-2").Count);
            Assert.Contains("Aviso 11", cut.FindAll(".m-2.p-2")[0].TextContent);

            // The second arrow moves forward a page. It is clicked inside InvokeAsync so the
            // render happens on the renderer's dispatcher.
            await cut.InvokeAsync(() => cut.FindAll(".col-auto p")[1].Click());
            cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll(".m-2.p-2").Count));
            Assert.Contains("Página: 2 de 2", cut.Markup);
            // Page 2 holds the two entries from the first send, for terminal 3 and then terminal
            // 1, so the second row is the one sent to TPV Barra.
            Assert.Contains("Aviso 1", cut.FindAll(".m-2.p-2")[1].TextContent);

            cut.FindAll(".col-auto p")[0].Click();
            cut.WaitForAssertion(() => Assert.Equal(20, cut.FindAll(".m-2.p-2").Count));
            Assert.Contains("Página: 1 de 2", cut.Markup);
        }
    }
}
