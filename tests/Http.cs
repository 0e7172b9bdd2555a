using System.Linq;
using System.Net;
using System.Net.Http;

namespace Security.Tests
{
    internal static class Http
    {
        public static HttpClient Client()
        {
            return new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false });
        }

        public static string Body(this HttpResponseMessage response)
        {
            return response.Content.ReadAsStringAsync().Result;
        }

        public static string Cookie(this HttpResponseMessage response, string name)
        {
            return response.Headers.TryGetValues("Set-Cookie", out var cookies) ? cookies.FirstOrDefault(c => c.StartsWith(name + "=")) : null;
        }
    }
}
