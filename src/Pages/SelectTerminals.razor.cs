/*
 * Page that loads up to 1000 terminals from the API with the stored token, shows a loading state
 * while waiting, and lets the user toggle terminals in and out of a selection kept in
 * PreservedVariables.preservedResultTerminals. That shared list outlives the page, so after
 * loading the terminals any earlier selection is repainted through the JavaScript function
 * ChangeSelectedTerminalsColor. Each click updates the shared list and then calls a JavaScript
 * function to mark or unmark the terminal on screen.
 */
using MiriTor.Models;
using MiriTor.Utils;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;

namespace MiriTor.Pages
{
    [Microsoft.AspNetCore.Components.Layout(typeof(Shared.SimpleLayout))]
    [Route("/selectterminals")]
    public partial class SelectTerminals : ComponentBase
    {
        [Inject]
        private IJSRuntime jsRuntime { get; set; }

        /// <summary>
        /// Stays null until a successful response is deserialized, so it is still null after a
        /// failed or thrown request.
        /// </summary>
        private List<ResultTerminals>? resultTerminals { get; set; }

        private bool IsLoading { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // Set before any awaited call so the loading state can render while the request is
            // pending; every exit path below clears it again.
            IsLoading = true;
            StateHasChanged();

            try
            {
                string path = "/api/TERMINALES_RESP/search?&Count=1000&Page=1";
                string token = await SecureStorage.GetAsync("token");

                var responseMessage = await Utilities.MakeRequestAsync(path, HttpMethod.Get, null, token, false);

                if (responseMessage != null)
                {
                    string result = await responseMessage.Content.ReadAsStringAsync();

                    if (responseMessage.IsSuccessStatusCode)
                    {
                        var terminalsTPV = JsonConvert.DeserializeObject<SelectTerminalsModel>(result);
                        // Reads the terminal list from the result property of the wrapper model,
                        // not from the top level of the JSON.
                        resultTerminals = terminalsTPV.result;
                        StateHasChanged();

                        // Recoloring is skipped when nothing has been selected yet.
                        if (PreservedVariables.preservedResultTerminals.Count > 0)
                        {
                            await jsRuntime.InvokeVoidAsync("ChangeSelectedTerminalsColor", PreservedVariables.preservedResultTerminals);
                        }                        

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

        /// <summary>
        /// Toggles a terminal by id. If an entry with that id is already in the shared list, it is
        /// removed and unselected on screen; otherwise it is added and selected. For example,
        /// clicking terminal 5 twice adds it and then removes it.
        /// </summary>
        private async void HandleClickTerminal(int id, string description)
        {
            SelectedTerminals terminalToSend = new SelectedTerminals 
            { 
                id = id,
                descripcion = description
            };
            // Matching is by id only, so a stored entry with a different description still counts
            // as the same terminal.
            var terminalFound = PreservedVariables.preservedResultTerminals.FirstOrDefault(t => t.id == terminalToSend.id);
            if (terminalFound != null)
            {
                PreservedVariables.preservedResultTerminals.Remove(terminalFound);
                await jsRuntime.InvokeVoidAsync("UnselectTerminal", id);
            }
            else
            {
                PreservedVariables.preservedResultTerminals.Add(terminalToSend);
                await jsRuntime.InvokeVoidAsync("SelectTerminal", id);
            }
        }        
    }
}
