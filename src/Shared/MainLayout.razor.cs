/*
 * Lays out every screen as a full-height flex column with a header holding a title slot, the
 * routed page body in the middle and a footer of four icon links. Each element carries the
 * CssScope attribute so that the layout's scoped styles match it. The footer links navigate by
 * href, and their inline scripts recolor the footer and write the page title into the header
 * paragraph. After the first render a script function sets up the footer styling. The header adds
 * a history icon only when the current address contains "tpvmessage".
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MiriTor.Icons;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

namespace MiriTor.Shared
{
    public class MainLayout : LayoutComponentBase
    {
        /// <summary>
        /// Added as a bare attribute to each element so the layout's isolated CSS selectors match
        /// it. Raw markup strings must include it literally, as the header column markup does.
        /// </summary>
        private const string CssScope = "b-9tu2cu59ij";

        [Inject]
        IJSRuntime? jsRuntime { get; set; }

        [Inject]
        NavigationManager? navigationManager { get; set; }

        [Inject]
        private IStringLocalizer<IconsResource>? Localizer { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-column");
            builder.AddAttribute(2, "style", "height: 100%; width: 100%;");
            builder.AddAttribute(3, CssScope);

            // Header
            builder.OpenElement(4, "header");
            builder.AddAttribute(5, CssScope);
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "headerStyle p-1");
            builder.AddAttribute(8, CssScope);
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "row");
            builder.AddAttribute(11, CssScope);
            // headerTitle starts empty, and its text is set only by the footer links' onclick
            // scripts, not by Blazor.
            builder.AddMarkupContent(12, "<div class=\"col d-flex justify-content-start align-items-center\" " + CssScope + "><p id=\"headerTitle\" class=\"m-0 fs-4 text-white\" " + CssScope + "></p></div>\r\n                ");
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "col-auto justify-content-center align-items-center");
            builder.AddAttribute(15, CssScope);
            // Checked against the full URI on each render. For example, ".../tpvmessage" shows the
            // icon, while ".../messagehistory" does not, because it lacks the "tpv" part.
            if (navigationManager.Uri.Contains("tpvmessage"))
            {
                builder.OpenElement(16, "p");
                builder.AddAttribute(17, "class", "m-0 text-white");
                // Navigates to messagehistory, which is resolved relative to the app's base URI.
                builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => navigationManager.NavigateTo("messagehistory")));
                builder.AddAttribute(19, CssScope);
                builder.AddContent(20, LargeIcon("clock-history"));
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(21, "\r\n\r\n    ");

            // Body
            builder.OpenElement(22, "main");
            builder.AddAttribute(23, "class", "d-flex flex-grow-1");
            builder.AddAttribute(24, CssScope);
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "d-flex flex-column flex-grow-1 p-2");
            builder.AddAttribute(27, CssScope);
            // Body is the routed page, such as EditQRMenu, placed in a column that grows to fill
            // the space between the header and the footer.
            builder.AddContent(28, Body);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(29, "\r\n\r\n    ");

            // Footer
            builder.OpenElement(30, "footer");
            builder.AddAttribute(31, CssScope);
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "footerStyle");
            builder.AddAttribute(34, CssScope);
            builder.OpenElement(35, "div");
            builder.AddAttribute(36, "class", "row p-2");
            builder.AddAttribute(37, CssScope);

            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "col d-flex justify-content-center align-items-center");
            builder.AddAttribute(40, CssScope);
            builder.OpenElement(41, "a");
            builder.AddAttribute(42, "id", "footer_sales");
            builder.AddAttribute(43, "href", "sales");
            // The href does the navigation, while the inline script calls a page-level
            // UpdateFooterColor with this link's id and sets the header title text. The next three
            // links repeat this pattern with their own id, route and title.
            builder.AddAttribute(44, "onclick", "UpdateFooterColor('footer_sales'); document.getElementById('headerTitle').textContent = 'Consultar ventas'");
            builder.AddAttribute(45, "style", "color: black;");
            builder.AddAttribute(46, CssScope);
            builder.AddContent(47, LargeIcon("graph-up-arrow"));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(48, "\r\n                ");

            builder.OpenElement(49, "div");
            builder.AddAttribute(50, "class", "col d-flex justify-content-center align-items-center");
            builder.AddAttribute(51, CssScope);
            builder.OpenElement(52, "a");
            builder.AddAttribute(53, "id", "footer_tpvmessage");
            builder.AddAttribute(54, "href", "tpvmessage");
            builder.AddAttribute(55, "onclick", "UpdateFooterColor('footer_tpvmessage'); document.getElementById('headerTitle').textContent = 'Mensajes a TPV'");
            builder.AddAttribute(56, "style", "color: black;");
            builder.AddAttribute(57, CssScope);
            builder.AddContent(58, LargeIcon("envelope-fill"));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(59, "\r\n                ");

            builder.OpenElement(60, "div");
            builder.AddAttribute(61, "class", "col d-flex justify-content-center align-items-center");
            builder.AddAttribute(62, CssScope);
            builder.OpenElement(63, "a");
            builder.AddAttribute(64, "id", "footer_webslookerstudio");
            builder.AddAttribute(65, "href", "webslookerstudio");
            builder.AddAttribute(66, "onclick", "UpdateFooterColor('footer_webslookerstudio'); document.getElementById('headerTitle').textContent = 'Webs y Looker Studio'");
            builder.AddAttribute(67, "style", "color: black;");
            builder.AddAttribute(68, CssScope);
            builder.AddContent(69, LargeIcon("globe"));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(70, "\r\n                ");

            builder.OpenElement(71, "div");
            builder.AddAttribute(72, "class", "col d-flex justify-content-center align-items-center");
            builder.AddAttribute(73, CssScope);
            builder.OpenElement(74, "a");
            builder.AddAttribute(75, "id", "footer_settings");
            builder.AddAttribute(76, "href", "settings");
            builder.AddAttribute(77, "onclick", "UpdateFooterColor('footer_settings'); document.getElementById('headerTitle').textContent = 'Configuración'");
            builder.AddAttribute(78, "style", "color: black;");
            builder.AddAttribute(79, CssScope);
            builder.AddContent(80, LargeIcon("gear-fill"));
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Enlarges a localized icon from 16 to 24 pixels by replacing the exact text width="16"
        /// height="16". Markup whose attributes differ in order or spacing keeps its original size.
        /// </summary>
        private MarkupString LargeIcon(string name)
        {
            return new MarkupString(Localizer[name].ToString().Replace("width=\"16\" height=\"16\"", "width=\"24\" height=\"24\""));
        }

        /// <summary>
        /// Runs only after the first render, when the footer links already exist in the DOM, so the
        /// script it calls can find them.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                await jsRuntime.InvokeVoidAsync("UpdateFooterStylesOnLoad");
            }
        }
    }
}
