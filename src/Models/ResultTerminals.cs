/*
 * Plain holder for a terminal's integer id and its descripcion text.
 */
namespace MiriTor.Models
{
    public class ResultTerminals
    {
        public int id { get; set; }

        public string descripcion { get; set; }
    }
}
