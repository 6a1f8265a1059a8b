/*
 * Lets the user edit the title and footer texts of the QR menu, with a 40-character title and a
 * 150-character footer. On initialization the page fetches the settings list for the slug built
 * from the stored "domain" preference and copies the first entry's texts into the two inputs. The
 * save button sends that first entry back with only those texts replaced, and on success it opens
 * the domain. Both requests set IsLoading, which makes BuildRenderTree add the Loading component,
 * and every outcome, exceptions included, clears it. Saving reads qrSettings, so it depends on
 * loading having succeeded first.
 */
using MiriTor.Components;
using MiriTor.Icons;
using MiriTor.Models;
using MiriTor.Shared;
using MiriTor.Utils;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;

namespace MiriTor.Pages
{
    [Route("/editqrmenu")]
    [Layout(typeof(SimpleLayout))]
    public class EditQRMenu : ComponentBase
    {
        /// <summary>
        /// Bound to the title input. It is filled from the first loaded entry and sent as TitleText
        /// on save, and it changes on the input's change event rather than on each keystroke.
        /// </summary>
        private string? TitleInput { get; set; }
        private string? FooterInput { get; set; }

        [Inject]
        private IStringLocalizer<IconsResource>? Localizer { get; set; }

        /// <summary>
        /// Holds the list returned by GetSettings, of which only the first element is ever read. If
        /// loading fails it stays null, and Enumerable.First then throws inside SaveQRSettings, so
        /// that save ends in its catch.
        /// </summary>
        private List<QrSettings> qrSettings { get; set; }

        /// <summary>
        /// While true, the Loading component is rendered after the form and the save row.
        /// </summary>
        private bool IsLoading { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // In the layout's flex column this div grows and scrolls vertically, so a long form
            // scrolls while the save row below, with flex-grow-0, stays at the bottom.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "flex-grow-1 w-100");
            builder.AddAttribute(2, "style", "overflow-y: scroll;");
            builder.OpenElement(3, "div");

            // Title
            builder.AddMarkupContent(4, "<div class=\"row my-2\"><div class=\"col d-flex justify-content-center align-items-center\"><p class=\"m-0\" style=\"color: #677399;\">Nombre de empresa visible en el QR</p></div></div>\r\n        ");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "row my-2");
            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "class", "col d-flex justify-content-center align-items-center");
            builder.OpenElement(9, "input");
            builder.AddAttribute(10, "type", "text");
            builder.AddAttribute(11, "class", "form-control");
            builder.AddAttribute(12, "placeholder", "Este texto reemplazará el nombre de empresa en QR Menú.");
            // maxlength limits typing in the browser only, because TitleInput is not checked again
            // before it is sent.
            builder.AddAttribute(13, "maxlength", "40");
            builder.AddAttribute(14, "value", BindConverter.FormatValue(TitleInput));
            // The value attribute shows TitleInput and this binder writes the edited text back.
            // SetUpdatesAttributeName marks value as changed by that event, so the renderer does
            // not overwrite what the user typed.
            builder.AddAttribute(15, "onchange", EventCallback.Factory.CreateBinder(this, value => TitleInput = value, TitleInput));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(16, "\r\n        ");

            // Footer
            builder.AddMarkupContent(17, "<div class=\"row my-2\"><div class=\"col d-flex justify-content-center align-items-center\"><p class=\"m-0\" style=\"color: #677399;\">Pie de página</p></div></div>\r\n        ");
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "row my-2");
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "col d-flex justify-content-center align-items-center");
            // Uses the same binding pattern as the title input, shows four visible rows and allows
            // up to 150 characters.
            builder.OpenElement(22, "textarea");
            builder.AddAttribute(23, "type", "text");
            builder.AddAttribute(24, "class", "form-control");
            builder.AddAttribute(25, "placeholder", "Este texto reemplazará el contenido en la parte inferior del QR Menú.");
            builder.AddAttribute(26, "rows", "4");
            builder.AddAttribute(27, "maxlength", "150");
            builder.AddAttribute(28, "value", BindConverter.FormatValue(FooterInput));
            builder.AddAttribute(29, "onchange", EventCallback.Factory.CreateBinder(this, value => FooterInput = value, FooterInput));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(30, "\r\n\r\n");

            // Save button
            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "flex-grow-0 w-100");
            builder.OpenElement(33, "div");
            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "row my-2");
            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "col d-flex justify-content-center align-items-center");
            builder.OpenElement(38, "button");
            builder.AddAttribute(39, "class", "buttonPrimary d-flex justify-content-center align-items-center");
            builder.AddAttribute(40, "type", "submit");
            builder.AddAttribute(41, "style", "width:auto;");
            // Clicking runs SaveQRSettings, which reads whatever TitleInput and FooterInput hold
            // at that moment.
            builder.AddAttribute(42, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveQRSettings));
            // The localizer supplies the icon's markup, and MarkupString inserts it without
            // escaping.
            builder.AddContent(43, new MarkupString(Localizer["cloud-arrow-up"].ToString()));
            builder.AddContent(44, " ");
            builder.AddMarkupContent(45, "<p class=\"m-0\" style=\"margin-left: 4px !important;\">Guardar ajustes</p>");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // The overlay is shown both while settings load and while they save.
            if (IsLoading)
            {
                builder.OpenComponent<Loading>(46);
                builder.CloseComponent();
            }
        }

        protected override async Task OnInitializedAsync()
        {
            // Calling StateHasChanged before the first await shows the overlay while the request
            // runs.
            IsLoading = true;
            StateHasChanged();
            try
            {
                // The slug is the stored domain with a fixed URL prefix removed. For example, that
                // prefix followed by "bar-luna" gives the slug "bar-luna", and a missing
                // preference gives an empty slug.
                var qrSettingsResponseMsg = await Utilities.MakeRequestAsync($"/api/SingleWeb/GetSettings?slug={Preferences.Get("domain", string.Empty).Replace("https://menu-host.example/?", "")}", HttpMethod.Get, null);
                if (qrSettingsResponseMsg != null)
                {
                    string responseContent = await qrSettingsResponseMsg.Content.ReadAsStringAsync();
                    if (qrSettingsResponseMsg.IsSuccessStatusCode)
                    {
                        // An empty list makes First throw, and the catch below then clears the
                        // overlay and leaves both inputs empty.
                        qrSettings = JsonConvert.DeserializeObject<List<QrSettings>>(responseContent);
                        TitleInput = qrSettings.First().TitleText;
                        FooterInput = qrSettings.First().FooterText;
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
                // Any exception from the request, reading or parsing ends here. The page only
                // hides the overlay and shows no error message.
                IsLoading = false;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Rebuilds the whole settings record, swaps in the edited title and footer, and sends it
        /// with PUT to SetSettings. Domain is read again from preferences instead of being taken
        /// from the loaded entry.
        /// </summary>
        private async void SaveQRSettings()
        {
            IsLoading = true;
            StateHasChanged();
            try
            {
                // Every field except Domain, TitleText and FooterText is copied unchanged from the
                // first loaded entry, so saving keeps the rest of the settings as they were
                // loaded.
                var data = new
                {
                    Id = qrSettings.First().Id,
                    IdWeb = qrSettings.First().IdWeb,
                    Domain = Preferences.Get("domain", string.Empty),
                    UrlImage = qrSettings.First().UrlImage,
                    NormalFont = qrSettings.First().NormalFont,
                    Background = qrSettings.First().Background,
                    CustomTicket = qrSettings.First().CustomTicket,
                    Preticket = qrSettings.First().Preticket,
                    CallWaiter = qrSettings.First().CallWaiter,
                    TitleText = TitleInput,
                    FooterText = FooterInput,
                    UrlimageBanner = qrSettings.First().UrlimageBanner
                };
                var qrSettingsResponseMsg = await Utilities.MakeRequestAsync("/api/SingleWeb/SetSettings", HttpMethod.Put, data);
                if (qrSettingsResponseMsg != null)
                {
                    string responseContent = await qrSettingsResponseMsg.Content.ReadAsStringAsync();
                    if (qrSettingsResponseMsg.IsSuccessStatusCode)
                    {
                        IsLoading = false;
                        StateHasChanged();
                        // After a successful save the overlay is cleared first, and then the
                        // stored domain is opened outside the app through the platform launcher.
                        await Launcher.OpenAsync(Preferences.Get("domain", string.Empty));
                    }
                    else
                    {
                        // A failed status, like a null response, only clears the overlay, and the
                        // edited texts stay in the inputs.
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
