/*
 * Holds one page of Message records and the total page count.
 */
namespace MiriTor.Models
{
    public class MessageHistoryModel
    {
        public int totalPages { get; set; }

        public List<Message> messages { get; set; }
    }
}
