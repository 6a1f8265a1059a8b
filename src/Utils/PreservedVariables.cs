using MiriTor.Models;

namespace MiriTor.Utils
{
    /// <summary>
    /// State kept across screens: the chosen terminals, the period and the message being written.
    /// </summary>
    public static class PreservedVariables
    {
        public static List<SelectedTerminals> preservedResultTerminals { get; set; } = new List<SelectedTerminals>();

        public static DateTime preservedStartDateTime { get; set; }

        public static DateTime preservedEndDateTime { get; set; }

        public static string preservedMessageText { get; set; }
    }
}
