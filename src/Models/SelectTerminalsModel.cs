/*
 * Wraps a list of ResultTerminals under the single property result.
 */
namespace MiriTor.Models
{
    public class SelectTerminalsModel
    {
        public List<ResultTerminals> result { get; set; }
    }
}
