/*
 * Drives the Login page against the stub server. A right password lists the user's companies, and
 * picking one stores the session and goes to /sales. A wrong password shows an error and opens no
 * picker. Stored credentials sign in with no typing at all.
 */
using Bunit;
using Microsoft.Maui.Storage;
using MiriTor.Pages;

namespace MiriTor.Tests
{
    public class LoginTests : PageTest
    {
        /// <summary>
        /// Fills the email and password fields, then clicks the first button on the page. Callers
        /// wait for the asynchronous result themselves.
        /// </summary>
        private IRenderedComponent<Login> Enter(string password)
        {
            var cut = Render<Login>();
            cut.Find("input[type=email]").Change(Email);
            cut.Find("input[type=password]").Change(password);
            cut.Find("button").Click();
            return cut;
        }

        [Fact]
        public async Task SignsInWithTheChosenCompanyAndStoresTheSession()
        {
            var cut = Enter(Password);
            // The company list comes back asynchronously from the login request, so the test waits
            // for both rows before clicking the one for Cafetería Central.
            cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll(".modal-body .row").Count));
            cut.FindAll(".modal-body .row").First(row => row.TextContent.Contains("Cafetería Central")).Click();

            AssertNavigatesTo("/sales");
            Assert.Equal(Company, await SecureStorage.GetAsync("uuid"));
            Assert.Equal("Cafetería Central", await SecureStorage.GetAsync("name"));
            Assert.False(string.IsNullOrEmpty(await SecureStorage.GetAsync("token")));
        }

        [Fact]
        public void AWrongPasswordShowsTheErrorAndNoCompanies()
        {
            var cut = Enter("wrong");

            cut.WaitForAssertion(() => Assert.Contains("No fue posible iniciar sesión", cut.Markup));
            Assert.Empty(cut.FindAll(".modal"));
        }

        [Fact]
        public async Task StoredValuesSignInWithoutInput()
        {
            // PageTest gives each test a fresh storage folder, so these three values exist only
            // for this test. Rendering Login with them must sign in and navigate by itself.
            await SecureStorage.SetAsync("email", Email);
            await SecureStorage.SetAsync("password", Password);
            await SecureStorage.SetAsync("uuid", Company);

            Render<Login>();
            AssertNavigatesTo("/sales");
            Assert.False(string.IsNullOrEmpty(await SecureStorage.GetAsync("token")));
        }
    }
}
