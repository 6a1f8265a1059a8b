/*
 * Holds a Domain string and a Cfg string as plain settable properties.
 */
namespace MiriTor.Models
{
    public class WebViewersModel
    {
        public string Domain { get; set; }

        public string Cfg { get; set; }
    }
}
