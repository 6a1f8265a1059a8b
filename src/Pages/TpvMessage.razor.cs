/*
 * Sends the shared message text to every terminal in the shared selection through a POST to the
 * API, then shows a result text on the page. Terminal ids are joined with commas for the request
 * body, and descriptions are joined the same way for the result text. The message text is cleared
 * only after a successful send, so a failed attempt keeps it for a retry. An empty message shows a
 * prompt instead of sending anything.
 */
using MiriTor.Icons;
using MiriTor.Models;
using MiriTor.Utils;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.Maui.Storage;

namespace MiriTor.Pages
{
    [Route("/tpvmessage")]
    public partial class TpvMessage : ComponentBase
    {
        [Inject]
        private IStringLocalizer<IconsResource> Localizer { get; set; }

        [Inject]
        private NavigationManager navigationManager { get; set; }

        /// <summary>
        /// Turned on by every path through Send, so a result or error text is always shown after an
        /// attempt.
        /// </summary>
        private bool ShowResult { get; set; }

        private string ResultMessage { get; set; }

        private async void Send()
        {            
            if (!string.IsNullOrEmpty(PreservedVariables.preservedMessageText))
            {
                string terminalsToSend = string.Empty;
                string nameTerminalsToSend = string.Empty;
                foreach (var terminal in PreservedVariables.preservedResultTerminals)
                {
                    // Builds comma-joined lists with a trailing comma. For example, terminals 3
                    // and 7 give "3,7," before the last character is removed.
                    terminalsToSend = terminalsToSend + terminal.id.ToString() + ",";
                    nameTerminalsToSend = nameTerminalsToSend + terminal.descripcion + ",";
                }
                // Cuts the final trailing comma, so "3,7," becomes "3,7".
                terminalsToSend = terminalsToSend.Substring(0, terminalsToSend.Length - 1);
                nameTerminalsToSend = nameTerminalsToSend.Substring(0, nameTerminalsToSend.Length - 1);


                try
                {
                    // The body carries the ids as one comma-separated string in IdTerminales, not
                    // as an array.
                    var bodyObject = new
                    {
                        IdTerminales = terminalsToSend,
                        Message = PreservedVariables.preservedMessageText
                    };

                    string token = await SecureStorage.GetAsync("token");

                    var responseMessage = await Utilities.MakeRequestAsync("/api/telveto/send-message-tpv", HttpMethod.Post, bodyObject, token, true);

                    if (responseMessage != null)
                    {
                        var result = await responseMessage.Content.ReadAsStringAsync();

                        if (responseMessage.IsSuccessStatusCode)
                        {
                            // No comma in the joined names means only one description was joined,
                            // so the singular wording is used.
                            if (!nameTerminalsToSend.Contains(","))
                            {
                                PreservedVariables.preservedMessageText = string.Empty;
                                ResultMessage = $"El mensaje se envió al terminal: {nameTerminalsToSend}";
                                ShowResult = true;
                                StateHasChanged();
                            }
                            else
                            {
                                PreservedVariables.preservedMessageText = string.Empty;
                                ResultMessage = $"El mensaje se envió a los terminales: {nameTerminalsToSend}";
                                ShowResult = true;
                                StateHasChanged();
                            }
                        }
                        else
                        {
                            // A non-success response, a null response and an exception all show
                            // the same failure text listing the chosen terminal names.
                            ResultMessage = $"No fue posible enviar el mensaje a los terminales: {nameTerminalsToSend}";
                            ShowResult = true;
                            StateHasChanged();
                        }
                    }
                    else
                    {
                        ResultMessage = $"No fue posible enviar el mensaje a los terminales: {nameTerminalsToSend}";
                        ShowResult = true;
                        StateHasChanged();
                    }
                }
                catch
                {
                    ResultMessage = $"No fue posible enviar el mensaje a los terminales: {nameTerminalsToSend}";
                    ShowResult = true;
                    StateHasChanged();
                }
            }
            else
            {
                ResultMessage = "No es posible enviar un mensaje sin texto, por favor, escriba un mensaje para enviar";
                ShowResult = true;
                StateHasChanged();
            }            
        }
    }
}
