/*
 * Settings page that shows the app version and the business name from secure storage, and edits a
 * Looker Studio URL kept in Preferences. The URL is loaded when the page starts and saved when its
 * field loses focus. Closing the session blanks the stored credentials and token, then goes back
 * to the root route.
 */
using MiriTor.Icons;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;

namespace MiriTor.Pages
{
    [Route("/settings")]
    public partial class Settings : ComponentBase
    {
        [Inject]
        private IStringLocalizer<IconsResource> Localizer { get; set; }

        [Inject]
        private NavigationManager navigationManager { get; set; }

        private string LookerStudio { get; set; }

        private string Business { get; set; }

        private string Version { get; set; } = VersionTracking.Default.CurrentVersion;
        
        protected override async Task OnInitializedAsync()
        {
            var lookerStudioUrl = Preferences.Get("lookerstudio", string.Empty);
            // An empty stored value leaves LookerStudio unset rather than assigning an empty
            // string.
            if (!string.IsNullOrEmpty(lookerStudioUrl))
            {
                LookerStudio = lookerStudioUrl;
            }

            Business = await SecureStorage.GetAsync("name");            
        }

        private async void  CloseSessionClick()
        {
            // Each credential key is overwritten with an empty string rather than removed.
            await SecureStorage.SetAsync("email", string.Empty);
            await SecureStorage.SetAsync("password", string.Empty);
            await SecureStorage.SetAsync("name", string.Empty);
            await SecureStorage.SetAsync("uuid", string.Empty);
            await SecureStorage.SetAsync("token", string.Empty);
            navigationManager.NavigateTo("/", false, false);
        }

        public void LostFocus(Microsoft.AspNetCore.Components.Web.FocusEventArgs args)
        {
            // Saves whatever is in the field when it loses focus, including an empty or null
            // value.
            Preferences.Set("lookerstudio", LookerStudio);
        }
    } 
}
