#region Using Directives

using System;
using System.Web;
using System.Web.UI;

#endregion

namespace PRINETOR.Web.Trace
{
    /// <summary>
    /// <see cref="TraceHandler"/> is used to inject a trace report into the 
    /// request pipeline. This provides a way to include a live trace report 
    /// inside the impersonated application.
    /// </summary>
    public sealed class TraceHandler : IHttpHandler
    {
        #region Constants and Fields

        /// <summary>
        /// Request path this handler answers on; other code refers to it through this constant.
        /// </summary>
        internal const string TRACEHANDLERURL = "strace.axd";

        #endregion

        #region Public Methods

        /// <summary>
        /// Process <see cref="T:System.Web.HttpContext"/> instance which
        /// specifies the context for processing the request.
        /// </summary>
        /// <param name="context">
        /// <see cref="T:System.Web.HttpContext"/> instance which specifies
        /// the context for processing the request.
        /// </param>
        public void ProcessRequest(HttpContext context)
        {
            ((IHttpHandler)this).ProcessRequest(context);
        }

        #endregion

        #region Properties

        // Returns false to indicate this handler cannot be dynamically reused.
        /// <summary>
        /// Gets a value indicating whether this <see cref="TraceHandler"/> is reusable.
        /// </summary>
        /// <value><c>true</c> if reusable; otherwise, <c>false</c>.</value>
        public bool IsReusable
        {
            get
            {
                return ((IHttpHandler)this).IsReusable;
            }
        }

        // Returns false to indicate this handler cannot be dynamically reused.
        /// <summary>
        /// Gets a value indicating whether this <see cref="IHttpHandler"/> is reusable.
        /// </summary>
        /// <value><c>true</c> if reusable; otherwise, <c>false</c>.</value>
        /// <returns><c>true</c> if the <see cref="T:System.Web.IHttpHandler"/> instance is reusable; otherwise, <c>false</c>.</returns>
        bool IHttpHandler.IsReusable
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region Methods

        void IHttpHandler.ProcessRequest(HttpContext context)
        {
            // The cast requires the running application to derive from sHttpApplication and throws
            // InvalidCastException otherwise.
            sHttpApplication app = (sHttpApplication)context.ApplicationInstance;
            if (!app.TraceOn)
            {
                // Requests are refused whenever tracing is off, so no trace data is shown.
                throw (new Exception("Trace is disabled. User unable to see the trace"));
            }
            HttpRequest req = context.Request;
            // Makes later reads of the query string go through ASP.NET request validation, which
            // throws on input that looks dangerous.
            req.ValidateInput();
            // Only the presence of "clear" matters, not its value; "?clear=1" and "?clear=0" both
            // reset the traces (a bare "?clear" is a value without a name, so it does not).
            bool clear = (req.QueryString["clear"] != null);
            if (clear)
            {
                app.Trace.Reset();
                string s = req.RawUrl;
                // Redirects to the same address without its query string, so a refresh does not
                // clear again. When "clear" is present the URL contains "?", so IndexOf cannot
                // return -1 here.
                context.Response.Redirect(s.Substring(0, s.IndexOf("?", StringComparison.Ordinal)));
                return;
            }
            HtmlTextWriter w = Page.CreateHtmlTextWriterFromType(context.Response.Output, typeof (HtmlTextWriter));
            // When "id" is missing, HtmlDecode returns null and the current request's trace is
            // rendered instead.
            string traceKey = HttpUtility.HtmlDecode(req.QueryString["id"]);
            if (traceKey != null)
            {
                app.Trace.Render(traceKey, w);
                return;
            }
            app.Trace.RenderRequest(w);
        }

        #endregion
    }
}
