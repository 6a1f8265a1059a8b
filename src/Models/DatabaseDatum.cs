/*
 * Plain settable holder for a name and a uuid string.
 */
namespace MiriTor.Models
{
    public class DatabaseDatum
    {
        public string name { get; set; }

        public string uuid { get; set; }
    }
}
