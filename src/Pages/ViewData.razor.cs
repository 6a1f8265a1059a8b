/*
 * Page that requests sales data for the selected terminals between the preserved start and end
 * times, then shows the response body as raw markup. A loading flag is set before the request and
 * cleared on every outcome. Terminal ids are joined with commas and the dates are written into the
 * query string.
 */
using MiriTor.Models;
using MiriTor.Utils;
using Microsoft.AspNetCore.Components;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;

namespace MiriTor.Pages
{
    [Microsoft.AspNetCore.Components.Layout(typeof(Shared.SimpleLayout))]
    [Route("/viewdata")]
    public partial class ViewData : ComponentBase
    {
        /// <summary>
        /// Holds the response body as markup, so it is rendered as HTML rather than as escaped
        /// text.
        /// </summary>
        private MarkupString salesData { get; set; }

        private bool IsLoading { get; set; }

        protected override async Task OnInitializedAsync()
        {
            IsLoading = true;
            StateHasChanged();

            string terminalsToSend = string.Empty;

            foreach (var terminal in PreservedVariables.preservedResultTerminals)
            {
                terminalsToSend = terminalsToSend + terminal.id.ToString() + ",";
            }

            // Removes the trailing comma, so ids 3 and 7 become "3,7". An empty selection leaves
            // an empty Terminals value.
            terminalsToSend = terminalsToSend.TrimEnd(',');

            try
            {
                // Both times use the format "yyyy-MM-dd HH:mm", so seconds are never sent.
                string path = $"/api/telveto/sales?Terminals={terminalsToSend}&From={PreservedVariables.preservedStartDateTime.ToString("yyyy-MM-dd HH:mm")}&To={PreservedVariables.preservedEndDateTime.ToString("yyyy-MM-dd HH:mm")}";
                string token = await SecureStorage.GetAsync("token");
                var responseMessage = await Utilities.MakeRequestAsync(path, HttpMethod.Get, null, token, true);

                if (responseMessage != null)
                {
                    string result = await responseMessage.Content.ReadAsStringAsync();

                    if (responseMessage.IsSuccessStatusCode)
                    {
                        // Removes every double quote from the body before it is wrapped as markup.
                        salesData = new MarkupString(result.Replace("\"", ""));
                        IsLoading = false;
                        StateHasChanged();
                    }
                    else
                    {
                        IsLoading = false;
                        StateHasChanged();
                    }
                }
                else
                {
                    IsLoading = false;
                    StateHasChanged();
                }
            }
            catch
            {
                IsLoading = false;
                StateHasChanged();
            }
        }
    }
}
