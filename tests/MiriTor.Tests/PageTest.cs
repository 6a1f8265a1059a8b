using Bunit;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Storage;
using MiriTor.ApiServer;
using MiriTor.Utils;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MiriTor.Tests
{
    /// <summary>
    /// Renders the pages as the app joins them: the icon resources through localization, the API
    /// address pointed at a stub server of the test's own, the device storage in a new folder and
    /// the state kept across screens starting empty.
    /// </summary>
    public abstract class PageTest : BunitContext
    {
        protected const string Email = "demo@miritor.example";
        protected const string Password = "demo1234";
        protected const string Company = "5b1f0c2e-1d7a-4c3e-9f21-6a8e2d4c7b10";

        private readonly WebApplication api = StubApi.Build("--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning");

        protected PageTest()
        {
            DefaultWaitTimeout = TimeSpan.FromSeconds(10);
            Services.AddLocalization();
            JSInterop.Mode = JSRuntimeMode.Loose;
            api.StartAsync().GetAwaiter().GetResult();
            Utilities.ApiBaseAddress = api.Urls.Single();
            Environment.SetEnvironmentVariable("MIRITOR_DEVICE_DIR", Directory.CreateTempSubdirectory().FullName);
            PreservedVariables.preservedResultTerminals.Clear();
            PreservedVariables.preservedStartDateTime = default;
            PreservedVariables.preservedEndDateTime = default;
            PreservedVariables.preservedMessageText = null;
        }

        protected NavigationManager Navigation => Services.GetRequiredService<NavigationManager>();

        /// <summary>
        /// Pages navigate after their last render, so this waits on the address itself.
        /// </summary>
        protected void AssertNavigatesTo(string path)
        {
            Assert.True(SpinWait.SpinUntil(() => Navigation.Uri.EndsWith(path), DefaultWaitTimeout), Navigation.Uri);
        }

        /// <summary>
        /// Signs in to the seeded company and stores the token, as the Login page does.
        /// </summary>
        protected async Task SignIn()
        {
            var response = await Utilities.MakeRequestAsync("/api/login", HttpMethod.Post, new { email = Email, password = Password, databaseUuid = Company }, null, false);
            var token = Newtonsoft.Json.Linq.JObject.Parse(await response.Content.ReadAsStringAsync())["token"];
            await SecureStorage.SetAsync("token", (string)token);
        }

        protected override void Dispose(bool disposing)
        {
            api.DisposeAsync().AsTask().GetAwaiter().GetResult();
            base.Dispose(disposing);
        }
    }
}
