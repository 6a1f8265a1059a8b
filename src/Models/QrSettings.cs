/*
 * Plain settable holder for one settings record. It has two integer ids, image, banner, font and
 * background strings, title and footer texts, and three boolean flags.
 */
namespace MiriTor.Models
{
    public class QrSettings
    {
        public int Id { get; set; }

        public int IdWeb { get; set; }

        public string UrlImage { get; set; }

        public string NormalFont { get; set; }

        public string Background { get; set; }

        public bool CustomTicket { get; set; }

        public bool Preticket { get; set; }

        public bool CallWaiter { get; set; }

        public string TitleText { get; set; }

        public string FooterText { get; set; }

        public string UrlimageBanner { get; set; }
    }
}
