/*
 * Pairs a token string with a list of DatabaseDatum entries.
 */
namespace MiriTor.Models
{
    public class LoginModel
    {
        public string token { get; set; }

        public List<DatabaseDatum> databaseData { get; set; }
    }
}
