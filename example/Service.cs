using System.Web.Services;
using System.Web.Services.Protocols;

namespace Example
{
    public class sAuthenticationHeader : SoapHeader
    {
        public string Key;
    }

    [WebService(Namespace = "http://tempuri.org/")]
    public class Service : WebService
    {
        public sAuthenticationHeader AuthenticationHeader;

        [WebMethod]
        [SoapHeader("AuthenticationHeader")]
        public string Hello(string name)
        {
            return "Hello " + name;
        }

        [WebMethod]
        public string Ping()
        {
            return "Pong";
        }
    }
}
