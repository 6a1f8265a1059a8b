/*
 * Tests the webs list, the QR menu editor and the settings page against the stub server. The
 * pencil stores its web's Domain in Preferences and opens /editqrmenu. Edited QR texts are saved
 * and come back on a fresh render. Settings keeps a typed Looker Studio link, and signing out
 * empties the stored email and name.
 */
using Bunit;
using Microsoft.Maui.Storage;
using MiriTor.Pages;

namespace MiriTor.Tests
{
    public class WebTests : PageTest
    {
        [Fact]
        public async Task TheWebsAreListedAndThePencilOpensTheQRMenuOfItsWeb()
        {
            await SignIn();
            var cut = Render<WebsLookerStudio>();

            cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll("p.text-break").Count));
            Assert.Single(cut.FindAll(".col-auto p"));
            await cut.InvokeAsync(() => cut.Find(".col-auto p").Click());

            // The whole Domain, menu host included, is what is kept under the domain preference.
            Assert.Equal("https://menu-host.example/?cafeteria-central", Preferences.Get("domain", string.Empty));
            AssertNavigatesTo("/editqrmenu");
        }

        [Fact]
        public async Task TheQRMenuTextsAreLoadedSavedAndKept()
        {
            // No SignIn here, since the stub's GetSettings and SetSettings endpoints check no
            // token. The stub finds the web whose Domain is its menu host followed by the slug.
            Preferences.Set("domain", "https://menu-host.example/?cafeteria-central");
            var cut = Render<EditQRMenu>();
            cut.WaitForAssertion(() => Assert.Equal("Cafetería Central", cut.Find("input").GetAttribute("value")));
            Assert.Equal("Gracias por su visita", cut.Find("textarea").GetAttribute("value"));

            await cut.InvokeAsync(() =>
            {
                cut.Find("input").Change("Café Central");
                cut.Find("textarea").Change("Abierto todos los días");
                cut.Find("button").Click();
            });
            // Saving is done once the loading element is gone, and the stub then holds the new
            // body in memory for the life of this test's server.
            cut.WaitForAssertion(() => Assert.Empty(cut.FindAll("#loading-element")));

            // A second render loads the settings again from the stub, so it shows what was saved
            // rather than anything the first render still holds.
            var again = Render<EditQRMenu>();
            again.WaitForAssertion(() => Assert.Equal("Café Central", again.Find("input").GetAttribute("value")));
            Assert.Equal("Abierto todos los días", again.Find("textarea").GetAttribute("value"));
        }

        [Fact]
        public async Task SettingsKeepTheLookerStudioLinkAndSignOutClearsTheSession()
        {
            await SecureStorage.SetAsync("email", Email);
            await SecureStorage.SetAsync("name", "Cafetería Central");
            // bUnit's address starts at the site root, which already ends with "/". Moving to
            // /settings first makes the later check for "/" prove that sign-out really navigated.
            Navigation.NavigateTo("/settings");
            var cut = Render<Settings>();
            cut.WaitForAssertion(() => Assert.Contains("Cafetería Central", cut.Markup));

            cut.Find("input").Change("https://lookerstudio.example/informe");
            cut.Find("input").Blur();
            // Typing the link and leaving the field is enough for the next WebsLookerStudio render
            // to offer it.
            Assert.Contains("Abrir mi Looker Studio", Render<WebsLookerStudio>().Markup);

            cut.Find("button").Click();
            AssertNavigatesTo("/");
            // Sign-out writes empty strings rather than removing the keys, so GetAsync gives an
            // empty string, not null.
            Assert.Equal(string.Empty, await SecureStorage.GetAsync("email"));
            Assert.Equal(string.Empty, await SecureStorage.GetAsync("name"));
        }
    }
}
