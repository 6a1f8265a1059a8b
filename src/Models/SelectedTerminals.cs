/*
 * Has the same id and descripcion shape as ResultTerminals, as a separate type.
 */
namespace MiriTor.Models
{
    public class SelectedTerminals
    {
        public int id { get; set; }

        public string descripcion { get; set; }
    }
}
