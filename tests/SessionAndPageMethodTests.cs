using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using PRINETOR.Web;
using Xunit;

namespace Security.Tests
{
    [Collection("host")]
    public class SessionAndPageMethodTests
    {
        private readonly string _url;
        private readonly HttpClient _client = Http.Client();

        public SessionAndPageMethodTests(HostFixture host)
        {
            _url = host.BaseUrl;
        }

        private static string Token(HttpResponseMessage page)
        {
            return Regex.Match(page.Body(), "id='__ssplstatickey' name='__ssplstatickey' value='([^']+)'").Groups[1].Value;
        }

        private HttpResponseMessage Add(string token, bool ajax)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, _url + "/web/Home/Add");
            request.Content = new StringContent("{\"first\":4,\"second\":5}", Encoding.UTF8, "application/json");
            if (ajax)
            {
                request.Headers.Add("X-Requested-With", "XMLHttpRequest");
                request.Headers.Add("__ssplstatickey", token);
            }
            return _client.SendAsync(request).Result;
        }

        [Fact]
        public void PageCarriesTimerInfoValidatorAndToken()
        {
            HttpResponseMessage first = _client.GetAsync(_url + "/web/").Result;
            Assert.Matches("^_ssTimer_=20,[0-9]+; path=/web$", first.Cookie("_ssTimer_"));
            Assert.Equal("_ssInfo_=url=/web/?expired=1; path=/web", first.Cookie("_ssInfo_"));
            Assert.Contains("<script type='text/javascript' src='/web/ssplresources.axd?q=817F337A-6737-4B40-9FCC-C7B4A202D59E&v=1.2.3.4'></script>", first.Body());
            Assert.Contains("SessionValidator.start('_ssTimer_','_ssInfo_');", first.Body());
            Assert.Matches("^[0-9a-f-]{72}$", ServerHelper.DefaultDecryption(Token(first)));

            HttpResponseMessage second = _client.GetAsync(_url + "/web/").Result;
            Assert.Equal(Token(first), Token(second));
            Assert.NotEqual(first.Cookie("_ssTimer_"), second.Cookie("_ssTimer_"));

            Assert.Null(_client.GetAsync(_url + "/svc/Service.asmx").Result.Cookie("_ssTimer_"));
        }

        [Fact]
        public void ScriptResourcesAnswerTheirRenderKeys()
        {
            string pageMethods = _client.GetAsync(_url + "/web/ssplresources.axd?q=112ECE72-EF1E-4EE1-8D35-7122BF17204A").Result.Body();
            Assert.Contains("{controller:'HomeController', method:'Add', parameters: ['first','second']}", pageMethods);
            Assert.Contains("PageMethods.addMethods = function", pageMethods);
            Assert.Contains("XMLHttpRequest.prototype", pageMethods);

            HttpResponseMessage validator = _client.GetAsync(_url + "/web/ssplresources.axd?q=817F337A-6737-4B40-9FCC-C7B4A202D59E").Result;
            Assert.Equal("text/javascript", validator.Content.Headers.ContentType.MediaType);
            Assert.Contains("var SessionValidator", validator.Body());

            string extension = _client.GetAsync(_url + "/web/ssplresources.axd?q=E9D4C6B7-8C6A-4670-A1BF-36905E308102").Result.Body();
            Assert.Contains("__ssplstatickey", extension);
            Assert.DoesNotContain("PageMethods", extension);

            Assert.Equal(HttpStatusCode.NotFound, _client.GetAsync(_url + "/web/ssplresources.axd?q=unknown").Result.StatusCode);
        }

        [Fact]
        public void PageMethodChecksTheSessionTokenOfAjaxCalls()
        {
            string token = Token(_client.GetAsync(_url + "/web/").Result);

            Assert.Equal("{\"sum\":9}", Add(token, true).Body());
            Assert.Contains("Session state key does not match.", Add(ServerHelper.DefaultEncryption("other"), true).Body());
            Assert.Equal("{\"sum\":9}", Add(null, false).Body());
        }
    }
}
