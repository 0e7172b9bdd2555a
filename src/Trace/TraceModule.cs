#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Web;
using System.Web.UI;
using PRINETOR.Web.Configuration;

#endregion

namespace PRINETOR.Web.Trace
{
    /// <summary>
    /// Records each request of the application instances it is hooked to and renders the report of strace.axd.
    /// </summary>
    internal sealed class TraceModule
    {
        private readonly TraceContextCollection _traces = new TraceContextCollection();

        /// <summary>
        /// Ids in the order their requests ended, so the oldest goes first when the queue limit is passed.
        /// </summary>
        private readonly Queue<string> _order = new Queue<string>();

        /// <summary>
        /// Key of the request's item that keeps the session id, which EndRequest no longer sees.
        /// </summary>
        internal const string SESSIONID_ITEM = "__ssTraceSessionId__";

        public void Init(sHttpApplication application)
        {
            application.PostAcquireRequestState += new EventHandler(Application_PostAcquireRequestState);
            application.EndRequest += new EventHandler(Application_EndRequest);
        }

        private void Application_PostAcquireRequestState(object sender, EventArgs e)
        {
            HttpContext context = ((HttpApplication)sender).Context;
            if (context.Session != null)
            {
                context.Items[SESSIONID_ITEM] = context.Session.SessionID;
            }
        }

        public void Reset()
        {
            lock (_order)
            {
                _order.Clear();
                _traces.Clear();
            }
        }

        private void Application_EndRequest(object sender, EventArgs e)
        {
            sHttpApplication app = (sHttpApplication)sender;
            if (app.Request.Path.EndsWith(TraceHandler.TRACEHANDLERURL, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            TraceSection settings = app.SSWebGroupSettings.Trace;
            string id = Guid.NewGuid().ToString("N");
            var trace = new TraceContext(app.Context);
            lock (_order)
            {
                _traces.Add(id, trace);
                _order.Enqueue(id);
                while (_order.Count > settings.TraceQueueLimit)
                {
                    _traces.Remove(_order.Dequeue());
                }
            }

            if (!String.IsNullOrEmpty(settings.TraceLogPath))
            {
                string folder = settings.GetPhysicalTraceLogPath();
                Directory.CreateDirectory(folder);
                using (var writer = new HtmlTextWriter(new StreamWriter(Path.Combine(folder, id + ".html"))))
                {
                    RenderDetails(trace, writer);
                }
            }
        }

        /// <summary>
        /// Renders the list of the requests held, with a link to each one's details and one that clears the list.
        /// </summary>
        public void RenderRequest(HtmlTextWriter w)
        {
            RenderText(w, HtmlTextWriterTag.H1, SR.Trace_Requests_To_This_Application);
            w.AddAttribute(HtmlTextWriterAttribute.Href, TraceHandler.TRACEHANDLERURL + "?clear=1");
            RenderText(w, HtmlTextWriterTag.A, SR.Trace_Clear_Current);
            w.RenderBeginTag(HtmlTextWriterTag.Table);
            RenderRow(w, HtmlTextWriterTag.Th, SR.Trace_No, SR.Trace_Time_of_Request, SR.Trace_File, SR.Trace_Status_Code, SR.Trace_Verb, String.Empty);
            string[] ids;
            lock (_order)
            {
                ids = _order.ToArray();
            }

            for (int i = 0; i < ids.Length; i++)
            {
                TraceContext trace;
                if (!_traces.TryGetValue(ids[i], out trace))
                {
                    continue;
                }

                w.RenderBeginTag(HtmlTextWriterTag.Tr);
                foreach (string value in new[] { (i + 1).ToString(), trace.Time.ToString(), trace.File, trace.StatusCode.ToString(), trace.Verb })
                {
                    RenderText(w, HtmlTextWriterTag.Td, value);
                }
                w.RenderBeginTag(HtmlTextWriterTag.Td);
                w.AddAttribute(HtmlTextWriterAttribute.Href, TraceHandler.TRACEHANDLERURL + "?id=" + ids[i]);
                RenderText(w, HtmlTextWriterTag.A, SR.Trace_View_Details);
                w.RenderEndTag();
                w.RenderEndTag();
            }
            w.RenderEndTag();
        }

        /// <summary>
        /// Renders the details of one request; an id that is not held gets 404.
        /// </summary>
        public void Render(string id, HtmlTextWriter w)
        {
            TraceContext trace;
            if (!_traces.TryGetValue(id, out trace))
            {
                HttpContext.Current.Response.StatusCode = 404;
                return;
            }

            RenderDetails(trace, w);
        }

        private static void RenderDetails(TraceContext trace, HtmlTextWriter w)
        {
            var details = new NameValueCollection();
            details.Add(SR.Trace_Session_Id, trace.SessionId);
            details.Add(SR.Trace_Time_of_Request, trace.Time.ToString());
            details.Add(SR.Trace_File, trace.File);
            details.Add(SR.Trace_Request_Type, trace.Verb);
            details.Add(SR.Trace_Status_Code, trace.StatusCode.ToString());
            details.Add(SR.Trace_Request_Encoding, trace.RequestEncoding);
            details.Add(SR.Trace_Response_Encoding, trace.ResponseEncoding);
            RenderTable(w, SR.Trace_Request_Details, details);
            RenderTable(w, SR.Trace_Headers_Collection, trace.Headers);
            RenderTable(w, SR.Trace_Querystring_Collection, trace.QueryString);
            RenderTable(w, SR.Trace_Form_Collection, trace.Form);
            RenderTable(w, SR.Trace_Request_Cookies_Collection, trace.RequestCookies);
            RenderTable(w, SR.Trace_Response_Cookies_Collection, trace.ResponseCookies);
        }

        private static void RenderTable(HtmlTextWriter w, string title, NameValueCollection values)
        {
            RenderText(w, HtmlTextWriterTag.H2, title);
            w.RenderBeginTag(HtmlTextWriterTag.Table);
            RenderRow(w, HtmlTextWriterTag.Th, SR.Trace_Name, SR.Trace_Value);
            foreach (string name in values.AllKeys)
            {
                RenderRow(w, HtmlTextWriterTag.Td, name, values[name]);
            }
            w.RenderEndTag();
        }

        private static void RenderRow(HtmlTextWriter w, HtmlTextWriterTag cell, params string[] values)
        {
            w.RenderBeginTag(HtmlTextWriterTag.Tr);
            foreach (string value in values)
            {
                RenderText(w, cell, value);
            }
            w.RenderEndTag();
        }

        private static void RenderText(HtmlTextWriter w, HtmlTextWriterTag tag, string text)
        {
            w.RenderBeginTag(tag);
            w.WriteEncodedText(Convert.ToString(text));
            w.RenderEndTag();
        }
    }
}
