/*
 * Page that loads the list of webs from the API with the stored token and lets the user open the
 * QR menu editor for one of them. The list is set only when the response is successful and has a
 * non-empty body. Any exception is ignored, which leaves the list null.
 */
using MiriTor.Icons;
using MiriTor.Models;
using MiriTor.Utils;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;

namespace MiriTor.Pages
{
    [Route("/webslookerstudio")]
    public partial class WebsLookerStudio : ComponentBase
    {
        [Inject]
        private NavigationManager navigationManager { get; set; }

        [Inject]
        private IStringLocalizer<IconsResource> Localizer { get; set; }

        /// <summary>
        /// Null until a successful, non-empty response is deserialized.
        /// </summary>
        private List<WebViewersModel>? webList { get; set; }

        protected override async Task OnInitializedAsync()
        {
            try
            {
                string token = await SecureStorage.GetAsync("token");
                HttpResponseMessage responseMessage = await Utilities.MakeRequestAsync("/api/telveto/webs", HttpMethod.Get, null, token, true);
                if (responseMessage != null)
                {
                    string result = await responseMessage.Content.ReadAsStringAsync();

                    if (responseMessage.IsSuccessStatusCode && !string.IsNullOrEmpty(result))
                    {
                        webList = JsonConvert.DeserializeObject<List<WebViewersModel>>(result);
                        StateHasChanged();
                    }
                }
            }
            catch
            {                
            }
        }

        /// <summary>
        /// Saves the chosen domain under the Preferences key "domain", then navigates to
        /// /editqrmenu. The value stays stored after leaving this page.
        /// </summary>
        private void GoToEditQR(string domain)
        {
            Preferences.Set("domain", domain);
            navigationManager.NavigateTo("/editqrmenu", false, false);
        }
    }
}
