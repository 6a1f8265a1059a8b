/*
 * Renders the sales filter page by hand-written render-tree code and keeps the chosen date range
 * and terminals in the static PreservedVariables store, so they survive navigation away and back.
 * OnInitialized loads the start and end dates from that store, and the date inputs and the period
 * popup write every change back to both the fields and the store. The terminal list and the
 * "Consultar datos" button come from PreservedVariables.preservedResultTerminals and appear only
 * when it holds at least one terminal. One button leads to "/selectterminals", one to "/viewdata",
 * and "Seleccione el periodo" sets ShowPopup so the period modal is drawn on the next render.
 */
namespace MiriTor.Pages
{
    using System;
    using System.Globalization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using Microsoft.AspNetCore.Components.Web;
    using Microsoft.Extensions.Localization;
    using MiriTor.Icons;
    using MiriTor.Utils;

    [Route("/sales")]
    public class Sales: ComponentBase
    {
        /// <summary>
        /// Matches the value format of an HTML datetime-local input with seconds, and is used both
        /// to write and to parse the value, so the two always agree; fractions of a second are not
        /// shown, e.g. an end of 23:59:59.9999999 is shown as 23:59:59.
        /// </summary>
        private const string DateTimeInputFormat = "yyyy-MM-ddTHH:mm:ss";

        /// <summary>
        /// Text placed between LabelMarkupStart and LabelMarkupEnd is added as raw markup, not
        /// encoded, so a label must be markup-safe text.
        /// </summary>
        private const string LabelMarkupStart = "<div class=\"col d-flex justify-content-start align-items-center\"><p class=\"m-0 small\" style=\"color: #677399;\">";

        private const string LabelMarkupEnd = "</p></div>";

        private const string DateTimeInputStyle = "background-color: #D9DBDE; padding: 10px; color: black; font-size: 12px;";

        [Inject]
        private IStringLocalizer<IconsResource> Localizer { get; set; }

        [Inject]
        private NavigationManager navigationManager { get; set; }

        /// <summary>
        /// Local copy of the range start that the input shows; OnInitialized fills it from the
        /// store, and every writer below sets the store and this field together.
        /// </summary>
        private DateTime startDateTime { get; set; }

        private DateTime endDateTime { get; set; }

        /// <summary>
        /// While true, BuildRenderTree adds the period modal after the page content; only
        /// HandleClickDate sets it back to false.
        /// </summary>
        private bool ShowPopup { get; set; } = false;

        /// <summary>
        /// Sequence numbers must stay constant for each source position, because the renderer diffs
        /// by them; the gaps in the numbering are harmless, but reusing a number for a different
        /// position would mix up elements between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            //SELECCION DE TERMINALES
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "flex-grow-0 w-100");
            builder.OpenElement(2, "div");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "row my-2");
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "col d-flex justify-content-center align-items-center");
            builder.OpenElement(7, "button");
            builder.AddAttribute(8, "class", "buttonPrimary");
            builder.AddAttribute(9, "type", "submit");
            builder.AddAttribute(10, "style", "width:auto;");
            // Leaves the page, and the current dates stay in the store, so they are reloaded on
            // return.
            builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => navigationManager.NavigateTo("/selectterminals")));
            builder.AddContent(12, "Seleccionar terminales");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            //FILTRO POR PERIODO
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "flex-grow-0 w-100");
            builder.OpenElement(16, "div");

            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "row my-3");
            builder.AddMarkupContent(19, LabelMarkupStart + "Filtro por periodo:" + LabelMarkupEnd);
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "col d-flex justify-content-end align-items-center");
            builder.OpenElement(22, "button");
            builder.AddAttribute(23, "class", "buttonSecondary");
            builder.AddAttribute(24, "type", "submit");
            // The click only raises the flag and asks for a re-render; the modal itself is added
            // at the end of BuildRenderTree.
            builder.AddAttribute(25, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
            {
                ShowPopup = true;
                StateHasChanged();
            }));
            builder.AddContent(26, "Seleccione el periodo");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "row my-3");
            builder.AddMarkupContent(30, LabelMarkupStart + "Fecha y hora inicial:" + LabelMarkupEnd);
            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "col d-flex justify-content-end align-items-center");
            builder.OpenElement(33, "input");
            builder.AddAttribute(34, "class", "form-control");
            builder.AddAttribute(35, "type", "datetime-local");
            builder.AddAttribute(36, "style", DateTimeInputStyle);
            // Runs on every keystroke, before the change event, and copies startDateTime into the
            // shared store; the typed date itself reaches both through the binder below.
            builder.AddAttribute(37, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, HandleStartDateTimeChange));
            // Formatting with the invariant culture makes the value independent of the user's
            // culture, which datetime-local needs.
            builder.AddAttribute(38, "value", BindConverter.FormatValue(startDateTime, DateTimeInputFormat, CultureInfo.InvariantCulture));
            // The binder parses the input's text with the same format and culture used when
            // writing it, and assigns the result to startDateTime and to the shared store when the
            // change event fires, so the new date is kept when the user leaves the screen.
            builder.AddAttribute(39, "onchange", EventCallback.Factory.CreateBinder(this, value => PreservedVariables.preservedStartDateTime = startDateTime = value, startDateTime, DateTimeInputFormat, CultureInfo.InvariantCulture));
            // Tells the renderer that the onchange binder updates the "value" attribute, so its
            // stored copy of the value follows what the user typed and the next diff does not
            // overwrite the input.
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(41, "div");
            builder.AddAttribute(42, "class", "row my-3");
            builder.AddMarkupContent(43, LabelMarkupStart + "Fecha y hora final:" + LabelMarkupEnd);
            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "class", "col d-flex justify-content-end align-items-center");
            builder.OpenElement(46, "input");
            builder.AddAttribute(47, "class", "form-control");
            builder.AddAttribute(48, "type", "datetime-local");
            builder.AddAttribute(49, "style", DateTimeInputStyle);
            // Same rule as the start input: copies endDateTime into the shared store on each input
            // event, and the binder sets the typed date in both.
            builder.AddAttribute(50, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, HandleEndDateTimeChange));
            builder.AddAttribute(51, "value", BindConverter.FormatValue(endDateTime, DateTimeInputFormat, CultureInfo.InvariantCulture));
            builder.AddAttribute(52, "onchange", EventCallback.Factory.CreateBinder(this, value => PreservedVariables.preservedEndDateTime = endDateTime = value, endDateTime, DateTimeInputFormat, CultureInfo.InvariantCulture));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();

            //LISTA DE TERMINALES
            builder.OpenElement(54, "div");
            builder.AddAttribute(55, "class", "flex-grow-1 w-100");
            builder.AddAttribute(56, "style", "overflow-y: scroll;");
            builder.OpenElement(57, "div");
            // With no terminals selected, the scroll container is still rendered but left empty.
            if (PreservedVariables.preservedResultTerminals.Count > 0)
            {
                builder.AddMarkupContent(58, "<div class=\"row my-1\"><div class=\"col d-flex justify-content-start align-items-center\"><p class=\"m-0 fw-bold small\">Terminales: </p></div></div>");
                foreach (var terminal in PreservedVariables.preservedResultTerminals)
                {
                    // Every terminal row reuses the same sequence numbers; rows are matched by
                    // position, as no key is set.
                    builder.OpenElement(59, "div");
                    builder.AddAttribute(60, "class", "row my-1");
                    builder.OpenElement(61, "div");
                    builder.AddAttribute(62, "class", "col d-flex justify-content-start align-items-center");
                    builder.OpenElement(63, "p");
                    builder.AddAttribute(64, "class", "m-0 small");
                    builder.AddContent(65, terminal.descripcion);
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
            builder.CloseElement();
            builder.CloseElement();

            //CONSULTAR DATOS
            builder.OpenElement(67, "div");
            builder.AddAttribute(68, "class", "flex-grow-0 w-100");
            builder.OpenElement(69, "div");
            builder.OpenElement(70, "div");
            builder.AddAttribute(71, "class", "row my-2");
            builder.OpenElement(72, "div");
            builder.AddAttribute(73, "class", "col d-flex justify-content-center align-items-center");
            // The query button appears only after terminals were chosen, so "/viewdata" can be
            // reached from here only with at least one terminal.
            if (PreservedVariables.preservedResultTerminals.Count > 0)
            {
                builder.OpenElement(74, "button");
                builder.AddAttribute(75, "class", "buttonPrimary d-flex justify-content-center align-items-center");
                builder.AddAttribute(76, "type", "submit");
                builder.AddAttribute(77, "style", "width:auto;");
                builder.AddAttribute(78, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => navigationManager.NavigateTo("/viewdata")));
                // Cast to MarkupString, the localized text is inserted as raw HTML rather than
                // encoded text.
                builder.AddContent(79, (MarkupString)Localizer["search"].ToString());
                builder.AddContent(80, " ");
                builder.AddMarkupContent(81, "<p class=\"m-0\" style=\"margin-left: 4px !important;\">Consultar datos</p>");
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            //POPUP DE PERIODOS
            if (ShowPopup)
            {
                builder.OpenElement(82, "div");
                builder.AddAttribute(83, "class", "modal");
                builder.AddAttribute(84, "tabindex", "-1");
                builder.AddAttribute(85, "aria-modal", "true");
                builder.AddAttribute(86, "role", "dialog");
                // The inline display:block makes the Bootstrap "modal" visible, since showing and
                // hiding is done by adding or leaving out this element rather than by Bootstrap
                // script.
                builder.AddAttribute(87, "style", "display:block;");
                builder.OpenElement(88, "div");
                builder.AddAttribute(89, "class", "modal-dialog modal-dialog-centered modal-fullscreen");
                builder.OpenElement(90, "div");
                builder.AddAttribute(91, "class", "modal-content");
                builder.AddMarkupContent(92, "<div class=\"modal-header d-block\"><div class=\"row\"><div class=\"col d-flex justify-content-center align-items-center\"><p class=\"m-0 fw-bold text-center fs-1\" style=\"color: #677399;\">Seleccione el periodo</p></div></div></div>");
                builder.OpenElement(93, "div");
                builder.AddAttribute(94, "class", "modal-body");

                // The dateType values do not follow the order shown: options appear as 0, 9, 10, 1
                // to 8, each value choosing one case in HandleClickDate. Region sequences step by
                // 6 because each option uses inner numbers 0 to 5.
                AddPeriodOption(builder, 95, 0, "Hoy");
                AddPeriodOption(builder, 101, 9, "Semana en curso");
                AddPeriodOption(builder, 107, 10, "Mes en curso");
                AddPeriodOption(builder, 113, 1, "Últimos 7 días");
                AddPeriodOption(builder, 119, 2, "Últimos 14 días");
                AddPeriodOption(builder, 125, 3, "Últimos 30 días");
                AddPeriodOption(builder, 131, 4, "Últimos 3 meses");
                AddPeriodOption(builder, 137, 5, "Últimos 6 meses");
                AddPeriodOption(builder, 143, 6, "Últimos 12 meses");
                AddPeriodOption(builder, 149, 7, "El mes pasado");
                AddPeriodOption(builder, 155, 8, "El año pasado");

                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Adds one clickable period row plus a separator; a click passes dateType to
        /// HandleClickDate, which sets both dates, closes the popup and re-renders.
        /// </summary>
        private void AddPeriodOption(RenderTreeBuilder builder, int sequence, int dateType, string label)
        {
            // The region gives the inner elements their own numbering from 0, so every call can
            // reuse the same inner sequence numbers without clashing with the caller's or with
            // each other.
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "row my-1 mx-2 p-2");
            builder.AddAttribute(2, "style", "background-color: #D9DBDE;");
            builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => HandleClickDate(dateType)));
            // The label goes into raw markup unencoded, so callers must pass markup-safe text.
            builder.AddMarkupContent(4, "<div class=\"col d-flex justify-content-center align-items-center\"><p class=\"m-0 text-center\">" + label + "</p></div>");
            builder.CloseElement();
            builder.AddMarkupContent(5, "<hr>");
            builder.CloseRegion();
        }

        /// <summary>
        /// Restores the last range from the store each time the page is created, so a range set
        /// before navigating away shows again.
        /// </summary>
        protected override void OnInitialized()
        {
            startDateTime = PreservedVariables.preservedStartDateTime;
            endDateTime = PreservedVariables.preservedEndDateTime;

            base.OnInitialized();
        }

        /// <summary>
        /// Copies the field as it stands when the input event runs, which is the value from the
        /// last change event or popup choice, not the text being typed.
        /// </summary>
        private void HandleStartDateTimeChange(ChangeEventArgs e)
        {
            PreservedVariables.preservedStartDateTime = startDateTime;
        }

        private void HandleEndDateTimeChange(ChangeEventArgs e)
        {
            PreservedVariables.preservedEndDateTime = endDateTime;
        }

        /// <summary>
        /// Each known dateType sets the start and end in the store and in the fields, hides the
        /// popup and re-renders; a value outside 0 to 10 matches no case, so nothing changes and
        /// the popup stays open.
        /// </summary>
        private void HandleClickDate(int dateType)
        {
            switch (dateType)
            {
            //HOY
            case 0:
                // Start is today at 00:00 and end is the current moment, e.g. at 14:30 the range
                // is 00:00 to 14:30 today.
                PreservedVariables.preservedStartDateTime = DateTime.Now.Date;
                startDateTime = PreservedVariables.preservedStartDateTime;

                PreservedVariables.preservedEndDateTime = DateTime.Now;
                endDateTime = PreservedVariables.preservedEndDateTime;

                ShowPopup = false;

                StateHasChanged();
                break;

            //ULTIMOS 7 DIAS
            case 1:
                // Start keeps the current time of day, e.g. 10 March 09:15 gives 3 March 09:15 to
                // 10 March 09:15.
                PreservedVariables.preservedStartDateTime = DateTime.Now.AddDays(-7);
                startDateTime = PreservedVariables.preservedStartDateTime;

                PreservedVariables.preservedEndDateTime = DateTime.Now;
                endDateTime = PreservedVariables.preservedEndDateTime;

                ShowPopup = false;

                StateHasChanged();
                break;

            //ULTIMOS 14 DIAS
            case 2:
                PreservedVariables.preservedStartDateTime = DateTime.Now.AddDays(-14);
                startDateTime = PreservedVariables.preservedStartDateTime;

                PreservedVariables.preservedEndDateTime = DateTime.Now;
                endDateTime = PreservedVariables.preservedEndDateTime;

                ShowPopup = false;

                StateHasChanged();
                break;

            //ULTIMOS 30 DIAS
            case 3:
                PreservedVariables.preservedStartDateTime = DateTime.Now.AddDays(-30);
                startDateTime = PreservedVariables.preservedStartDateTime;
                    
                PreservedVariables.preservedEndDateTime = DateTime.Now;
                endDateTime = PreservedVariables.preservedEndDateTime;

                ShowPopup = false;
    
                StateHasChanged();
                break;

            //ULTIMOS 3 MESES
            case 4:  
                // AddMonths keeps the day where it can and otherwise uses the month's last day,
                // e.g. 31 May minus 3 months gives 28 or 29 February at the same time of day.
                PreservedVariables.preservedStartDateTime = DateTime.Now.AddMonths(-3);
                startDateTime = PreservedVariables.preservedStartDateTime;
                    
                PreservedVariables.preservedEndDateTime = DateTime.Now;
                endDateTime = PreservedVariables.preservedEndDateTime;

                ShowPopup = false;
    
                StateHasChanged();
                break;

            //ULTIMOS 6 MESES
            case 5:  
                PreservedVariables.preservedStartDateTime = DateTime.Now.AddMonths(-6);
                startDateTime = PreservedVariables.preservedStartDateTime;
                    
                PreservedVariables.preservedEndDateTime = DateTime.Now;
                endDateTime = PreservedVariables.preservedEndDateTime;

                ShowPopup = false;
    
                StateHasChanged();
                break;

            //ULTIMOS 12 MESES
            case 6:  
                // One year back keeps the date and time, except 29 February, which becomes 28
                // February.
                PreservedVariables.preservedStartDateTime = DateTime.Now.AddYears(-1);
                startDateTime = PreservedVariables.preservedStartDateTime;
                    
                PreservedVariables.preservedEndDateTime = DateTime.Now;
                endDateTime = PreservedVariables.preservedEndDateTime;

                ShowPopup = false;
    
                StateHasChanged();
                break;

            //EL MES PASADO
            case 7:  
                // Example: on 15 March, currentmonthbegin is 1 March 00:00, the start is 1
                // February 00:00, and the end is 1 March minus one tick, the last moment of
                // February; in January the start falls on 1 December of the previous year.
                DateTime currentmonthbegin = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);  

                PreservedVariables.preservedStartDateTime = currentmonthbegin.AddMonths(-1);
                startDateTime = PreservedVariables.preservedStartDateTime;

                PreservedVariables.preservedEndDateTime = startDateTime.AddMonths(1).AddTicks(-1);
                endDateTime = PreservedVariables.preservedEndDateTime;

                ShowPopup = false;
    
                StateHasChanged();
                break;

            //EL AÑO PASADO
            case 8:  
                // Built from the year alone, so the start is 1 January at 00:00.
                PreservedVariables.preservedStartDateTime = new DateTime(DateTime.Now.Year - 1, 1, 1);
                startDateTime = PreservedVariables.preservedStartDateTime;
                    
                // Ends one tick before the next year begins, so 31 December is covered up to
                // 23:59:59.9999999, as the previous month is in "El mes pasado".
                PreservedVariables.preservedEndDateTime = startDateTime.AddYears(1).AddTicks(-1);
                endDateTime = PreservedVariables.preservedEndDateTime;

                ShowPopup = false;
    
                StateHasChanged();
                break;

            //LA SEMANA HASTA HOY
            case 9:  
                // DayOfWeek counts Sunday as 0, so Monday gives 0 and Wednesday gives 2; Sunday
                // gives -1 and is raised to 6 below, so the week is always taken to start on
                // Monday at 00:00.
                int daysPastMonday = (int)DateTime.Now.DayOfWeek - 1;

                if (daysPastMonday < 0)
                {
                   daysPastMonday = daysPastMonday + 7; 
                }

                PreservedVariables.preservedStartDateTime = DateTime.Now.Date.AddDays(-daysPastMonday);
                startDateTime = PreservedVariables.preservedStartDateTime;
                    
                PreservedVariables.preservedEndDateTime = DateTime.Now;
                endDateTime = PreservedVariables.preservedEndDateTime;

                ShowPopup = false;
    
                StateHasChanged();
                break;

            //EL MES HASTA HOY
            case 10:  
                // Start is the first of the current month at 00:00 and end is now, e.g. 15 March
                // 11:00 gives 1 March 00:00 to 15 March 11:00.
                PreservedVariables.preservedStartDateTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                startDateTime = PreservedVariables.preservedStartDateTime;
                    
                PreservedVariables.preservedEndDateTime = DateTime.Now;
                endDateTime = PreservedVariables.preservedEndDateTime;

                ShowPopup = false;
                    
                StateHasChanged();
                break;
            }
           
        }
    }
}
