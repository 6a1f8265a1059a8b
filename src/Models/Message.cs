/*
 * One message record: send and received times, origin, destiny, and the message text.
 */
namespace MiriTor.Models
{
    public class Message
    {
        public DateTime send { get; set; }

        public DateTime received { get; set; }

        public string origin { get; set; }

        public string destiny { get; set; }

        public string message { get; set; }
    }
}
