using System.Collections.Specialized;
using System.Web;

namespace PRINETOR.Web.Session
{
    /// <summary>
    /// Holds the values of the session info cookie and starts the client's SessionValidator.js.
    /// </summary>
    public class CookieScriptValidator
    {
        private readonly string _timerCookieName;
        private readonly string _infoCookieName;

        public CookieScriptValidator(string timerCookieName, string infoCookieName)
        {
            _timerCookieName = timerCookieName;
            _infoCookieName = infoCookieName;
            Values = new NameValueCollection();
        }

        /// <summary>
        /// Values of the info cookie, filled by the application's session filling handler.
        /// </summary>
        public NameValueCollection Values { get; private set; }

        /// <summary>
        /// Writes the info cookie from Values, under the same path as the timer cookie.
        /// </summary>
        public void Render(HttpResponseBase response)
        {
            var cookie = new HttpCookie(_infoCookieName);
            cookie.Path = HttpRuntime.AppDomainAppVirtualPath;
            cookie.Values.Add(Values);
            response.Cookies.Set(cookie);
        }

        /// <summary>
        /// Returns the JavaScript call that starts SessionValidator.js with the two cookie names.
        /// </summary>
        public string WriteScriptFunction()
        {
            return "SessionValidator.start('" + _timerCookieName + "','" + _infoCookieName + "');";
        }
    }
}
