using Bunit;
using Microsoft.Extensions.DependencyInjection;
using MiriTor.Utils;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MiriTor.Tests
{
    /// <summary>
    /// Renders the pages as the app joins them: the icon resources through localization, and the
    /// state kept across screens starting empty.
    /// </summary>
    public abstract class PageTest : BunitContext
    {
        protected PageTest()
        {
            Services.AddLocalization();
            JSInterop.Mode = JSRuntimeMode.Loose;
            PreservedVariables.preservedResultTerminals.Clear();
            PreservedVariables.preservedStartDateTime = default;
            PreservedVariables.preservedEndDateTime = default;
            PreservedVariables.preservedMessageText = null;
        }
    }
}
