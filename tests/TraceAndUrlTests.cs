using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

namespace Security.Tests
{
    [Collection("host")]
    public class TraceAndUrlTests
    {
        private readonly string _url;
        private readonly HttpClient _client = Http.Client();

        public TraceAndUrlTests(HostFixture host)
        {
            _url = host.BaseUrl;
        }

        [Fact]
        public void TraceListsDetailsAndClearsTheNewestRequests()
        {
            HttpResponseMessage clear = _client.GetAsync(_url + "/web/strace.axd?clear=1").Result;
            Assert.Equal(HttpStatusCode.Found, clear.StatusCode);
            Assert.Equal("/web/strace.axd", clear.Headers.Location.OriginalString);
            string logs = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../example/Web/App_Data/trace");
            int logged = Directory.Exists(logs) ? Directory.GetFiles(logs).Length : 0;

            _client.GetAsync(_url + "/web/Home/Index").Wait();
            for (int i = 1; i <= 7; i++)
            {
                _client.GetAsync(_url + "/web/?n=" + i).Wait();
            }

            string list = _client.GetAsync(_url + "/web/strace.axd").Result.Body();
            Assert.Contains("Requests to this Application", list);
            MatchCollection ids = Regex.Matches(list, "strace.axd\\?id=([0-9a-f]+)");
            Assert.Equal(5, ids.Count);
            Assert.Equal(5, Regex.Matches(list, "<td>/web/</td><td>200</td><td>GET</td>").Count);
            Assert.Equal(logged + 8, Directory.GetFiles(logs).Length);

            string oldest = Regex.Replace(_client.GetAsync(_url + "/web/strace.axd?id=" + ids[0].Groups[1].Value).Result.Body(), "\\s", "");
            Assert.Contains("<h2>HeadersCollection</h2>", oldest);
            Assert.Contains("<td>Host</td>", oldest);
            Assert.Contains("<td>n</td><td>3</td>", oldest);
            Assert.Matches("<td>ASP.NET_SessionId</td><td>[0-9A-F]+</td>", oldest);

            Assert.Equal(HttpStatusCode.NotFound, _client.GetAsync(_url + "/web/strace.axd?id=unknown").Result.StatusCode);
            _client.GetAsync(_url + "/web/strace.axd?clear=0").Wait();
            Assert.DoesNotContain("?id=", _client.GetAsync(_url + "/web/strace.axd").Result.Body());
        }

        [Fact]
        public void ServiceTraceNeedsNoKeyAndShowsItsOwnRequests()
        {
            _client.GetAsync(_url + "/svc/Service.asmx").Wait();
            HttpResponseMessage trace = _client.GetAsync(_url + "/svc/strace.axd").Result;
            Assert.Equal(HttpStatusCode.OK, trace.StatusCode);
            Assert.Contains("<td>/svc/Service.asmx</td>", trace.Body());
            Assert.DoesNotContain("<td>/web/", trace.Body());
        }

        [Fact]
        public void PageUrlsCarryTheApplicationVersion()
        {
            string page = _client.GetAsync(_url + "/web/").Result.Body();
            Assert.Contains("<link rel=\"stylesheet\" type=\"text/css\" href=\"/web/Content/site.css?v=1.2.3.4\" />", page);
            Assert.Contains("<script type=\"text/javascript\" src=\"/web/Scripts/site.js?v=1.2.3.4\"></script>", page);
            Assert.Contains("src='/web/ssplresources.axd?q=112ECE72-EF1E-4EE1-8D35-7122BF17204A&v=1.2.3.4'", page);
            Assert.Contains("<link rel=\"stylesheet\" href=\"https://example.org/external.css\" disabled />", page);
            Assert.Contains("<p>Only a link tag's site.css gets the version.</p>", page);

            Assert.Equal(HttpStatusCode.OK, _client.GetAsync(_url + "/web/Content/site.css?v=1.2.3.4").Result.StatusCode);
            Assert.Equal(HttpStatusCode.OK, _client.GetAsync(_url + "/web/Scripts/site.js?v=1.2.3.4").Result.StatusCode);
        }
    }
}
