using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json;

namespace MiriTor.Utils
{
    public static class Utilities
    {
        private static readonly HttpClient httpClient = new HttpClient();

        /// <summary>
        /// The API server's address, from the ApiBaseAddress setting.
        /// </summary>
        public static string ApiBaseAddress { get; set; }

        /// <summary>
        /// Sends a request to the API. A body goes as JSON, and a protected request carries the
        /// token as a bearer. Returns null when no answer could be had.
        /// </summary>
        public static async Task<HttpResponseMessage> MakeRequestAsync(string path, HttpMethod method, object body, string token = null, bool isProtected = true)
        {
            var request = new HttpRequestMessage(method, ApiBaseAddress.TrimEnd('/') + path);

            if (body != null)
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            }

            if (isProtected)
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }

            try
            {
                return await httpClient.SendAsync(request);
            }
            catch (HttpRequestException)
            {
                return null;
            }
        }
    }
}
