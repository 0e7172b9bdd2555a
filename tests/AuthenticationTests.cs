using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using PRINETOR.Web;
using Xunit;

namespace Security.Tests
{
    [Collection("host")]
    public class AuthenticationTests
    {
        private static readonly string AndroidKey = ServerHelper.DefaultEncryption("<ANDROID_AUTHENTICATION_KEY>");
        private readonly string _url;
        private readonly HttpClient _client = Http.Client();

        public AuthenticationTests(HostFixture host)
        {
            _url = host.BaseUrl;
        }

        private HttpResponseMessage CallService(string method, bool soap12, string key, string userAgent = "Android 14")
        {
            string header = key == null ? "" : "<soap:Header><sAuthenticationHeader xmlns=\"http://tempuri.org/\"><Key>" + key + "</Key></sAuthenticationHeader></soap:Header>";
            string envelope = soap12 ? "http://www.w3.org/2003/05/soap-envelope" : "http://schemas.xmlsoap.org/soap/envelope/";
            var request = new HttpRequestMessage(HttpMethod.Post, _url + "/svc/Service.asmx");
            request.Content = new StringContent("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + envelope + "\">" + header
                + "<soap:Body><" + method + " xmlns=\"http://tempuri.org/\"><name>Ann</name></" + method + "></soap:Body></soap:Envelope>");
            string action = "\"http://tempuri.org/" + method + "\"";
            request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(soap12 ? "application/soap+xml; charset=utf-8; action=" + action : "text/xml; charset=utf-8");
            if (!soap12)
            {
                request.Headers.Add("SOAPAction", action);
            }
            request.Headers.TryAddWithoutValidation("User-Agent", userAgent);
            return _client.SendAsync(request).Result;
        }

        private HttpResponseMessage CallWebApi(string key)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, _url + "/svc/Data/Echo?text=hi");
            request.Headers.Add("CallType", "-999");
            request.Headers.TryAddWithoutValidation("User-Agent", "Android 14");
            if (key != null)
            {
                request.Headers.Add("sAuthenticationHeader", key);
            }
            return _client.SendAsync(request).Result;
        }

        [Fact]
        public void SoapCallsWithThePlatformKeyPass()
        {
            Assert.Contains("<HelloResult>Hello Ann</HelloResult>", CallService("Hello", false, AndroidKey).Body());
            Assert.Contains("<HelloResult>Hello Ann</HelloResult>", CallService("Hello", true, AndroidKey).Body());
            Assert.Contains("<PingResult>Pong</PingResult>", CallService("Ping", false, null).Body());
            Assert.Equal(HttpStatusCode.OK, _client.GetAsync(_url + "/svc/Service.asmx").Result.StatusCode);
            Assert.Contains("wsdl:definitions", _client.GetAsync(_url + "/svc/Service.asmx?WSDL").Result.Body());
        }

        [Fact]
        public void SoapCallsWithoutAValidKeyAreRefused()
        {
            Assert.Contains("Authentication is missing", CallService("Hello", false, null).Body());
            Assert.Contains("Key value or length of key is invalid.", CallService("Hello", false, "not-a-cipher").Body());
            HttpResponseMessage otherPlatform = CallService("Hello", true, AndroidKey, "Mozilla/5.0 (X11; Linux x86_64)");
            Assert.Equal(HttpStatusCode.InternalServerError, otherPlatform.StatusCode);
            Assert.Contains("Invalid authentication token.", otherPlatform.Body());
            Assert.Contains("Content type for authentication is missing or not valid.", _client.GetAsync(_url + "/svc/Data/Echo").Result.Body());
        }

        [Fact]
        public void WebApiNeedsTheAuthenticationHeader()
        {
            Assert.Equal("{\"echo\":\"hi\"}", CallWebApi(AndroidKey).Body());

            HttpResponseMessage missing = CallWebApi(null);
            Assert.Equal(HttpStatusCode.Unauthorized, missing.StatusCode);
            Assert.Equal("Invalid authentication Header.", missing.Body());

            HttpResponseMessage wrong = CallWebApi(ServerHelper.DefaultEncryption("wrong"));
            Assert.Equal(HttpStatusCode.Unauthorized, wrong.StatusCode);
            Assert.Equal("Invalid authentication token.", wrong.Body());
        }
    }
}
