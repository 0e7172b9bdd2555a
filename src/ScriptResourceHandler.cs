using System.IO;
using System.Web;
using PRINETOR.Web.Mvc;

namespace PRINETOR.Web
{
    /// <summary>
    /// Serves this library's scripts at ssplresources.axd?q=render key.
    /// </summary>
    public sealed class ScriptResourceHandler : IHttpHandler
    {
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            string script;
            switch (context.Request.QueryString["q"])
            {
                case InternalConstants.CONST_RESOURCE_SCRIPT_RENDER_KEY_SESSIONVALIDATOR:
                    script = ReadScript(InternalConstants.CONST_RESOURCE_JS_SCRIPT_SESSIONVALIDATOR);
                    break;
                case InternalConstants.CONST_RESOURCE_SCRIPT_RENDER_KEY_PAGEMETHODS:
                    script = ReadScript(InternalConstants.CONST_RESOURCE_JS_SCRIPT_METHODEXTENSION) + ReadScript(InternalConstants.CONST_RESOURCE_JS_SCRIPT_PAGEMETHODS) + PageMethodReflector.GetScriptContent();
                    break;
                case InternalConstants.CONST_RESOURCE_SCRIPT_RENDER_KEY_METHODEXTENSION:
                    script = ReadScript(InternalConstants.CONST_RESOURCE_JS_SCRIPT_METHODEXTENSION);
                    break;
                default:
                    context.Response.StatusCode = 404;
                    return;
            }

            context.Response.ContentType = "text/javascript";
            context.Response.Write(script);
        }

        private static string ReadScript(string resourceName)
        {
            using (var reader = new StreamReader(typeof(ScriptResourceHandler).Assembly.GetManifestResourceStream(resourceName)))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
