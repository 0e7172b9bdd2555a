#region Using Directives

using System;
using System.Collections.Specialized;
using System.Web;

#endregion

namespace PRINETOR.Web.Trace
{
    /// <summary>
    /// The record of one request, copied when it ends.
    /// </summary>
    internal class TraceContext
    {
        public TraceContext(HttpContext context)
        {
            HttpRequest request = context.Request;
            HttpResponse response = context.Response;

            Time = DateTime.Now;
            File = request.Path;
            Verb = request.HttpMethod;
            StatusCode = response.StatusCode;
            SessionId = Convert.ToString(context.Items[TraceModule.SESSIONID_ITEM]);
            RequestEncoding = request.ContentEncoding.EncodingName;
            ResponseEncoding = response.ContentEncoding.EncodingName;
            Headers = new NameValueCollection(request.Headers);
            QueryString = new NameValueCollection(request.QueryString);
            Form = new NameValueCollection(request.Form);
            RequestCookies = CopyCookies(request.Cookies);
            ResponseCookies = CopyCookies(response.Cookies);
        }

        public DateTime Time { get; private set; }
        public string File { get; private set; }
        public string Verb { get; private set; }
        public int StatusCode { get; private set; }
        public string SessionId { get; private set; }
        public string RequestEncoding { get; private set; }
        public string ResponseEncoding { get; private set; }
        public NameValueCollection Headers { get; private set; }
        public NameValueCollection QueryString { get; private set; }
        public NameValueCollection Form { get; private set; }
        public NameValueCollection RequestCookies { get; private set; }
        public NameValueCollection ResponseCookies { get; private set; }

        private static NameValueCollection CopyCookies(HttpCookieCollection cookies)
        {
            var copy = new NameValueCollection();
            for (int i = 0; i < cookies.Count; i++)
            {
                copy.Add(cookies[i].Name, cookies[i].Value);
            }

            return copy;
        }
    }
}
