/*
 * Razor view base page that inserts script tags before the closing body tag after the view has
 * rendered. These are a session validator script with its cookie-checking function, a hidden input
 * carrying the session token, and the page-methods script when any attributed controller methods
 * exist. InitializePage must run first, because it creates the cookie validator that
 * ExecutePageHierarchy writes out. It also registers a callback that renders the validator's
 * cookies.
 */
namespace PRINETOR.Web.Mvc
{
    using PRINETOR.Web.Session;
    using PRINETOR.Web.UrlRewriter;
    using System;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Web;
    using System.Web.Mvc;
    using System.Web.Script.Serialization;
    using System.Web.UI;
    using System.Web.WebPages;

    public abstract class SecurityWebViewPage : WebViewPage
    {
        /// <summary>
        /// {0} fills both the id and the name attributes, and {1} holds the token value.
        /// </summary>
        private const string SESSION_STATE_KEY_HIDDEN_INPUT = "<input type='hidden' id='{0}' name='{0}' value='{1}' />";
        private CookieScriptValidator _validator;
        /// <summary>
        /// Guards the cookie-rendering callback so the validator renders into the response at most
        /// once per page instance.
        /// </summary>
        private bool isRendered = false;

        public override void ExecutePageHierarchy()
        {
            base.ExecutePageHierarchy();

            string content = Output.ToString();
            var rgx = new Regex("</body>", RegexOptions.IgnoreCase);
            string scriptUrl;
            var scriptBlock = new StringBuilder();

            // Output without a closing body tag is left as rendered and gets no URL filters
            // either.
            if (!rgx.IsMatch(content))
            {
                return;
            }

            // The CSS, JavaScript and method-extension URL filters are registered for every page
            // that has a closing body tag, even when no scripts are added below.
            TemplateUrlRewriter.RegisterUrlFilters(this.Context, new Type[] { typeof(CSSTagUrlRewriter) 
                                                                            , typeof(JavaScriptTagUrlRewriter) 
                                                                            , typeof(MethodExtensionUrlRewriter)});

            if (((sHttpApplication)this.Context.ApplicationInstance).NeedSessionValidation)
            {
                scriptUrl = ServerHelper.GetApplicationPath(Request) + "/" + InternalConstants.CONST_SCRIPT_URL_PATH + "?q=" + InternalConstants.CONST_RESOURCE_SCRIPT_RENDER_KEY_SESSIONVALIDATOR;
                scriptBlock.AppendLine("<script type='text/javascript' src='" + scriptUrl + "'></script>");
                scriptBlock.AppendLine("<script>");
                scriptBlock.AppendLine(_validator.WriteScriptFunction());
                scriptBlock.AppendLine("</script>");
            }

            if (sHttpApplication.SessionValidationTokenGenerated)
            {
                // The session must hold the token under CONST_SESSION_STATE_TOKEN once the token is
                // flagged as generated.
                scriptBlock.AppendLine(string.Format(SESSION_STATE_KEY_HIDDEN_INPUT, InternalConstants.CONST_SESSION_STATE_TOKEN_HIDDEN, Session[InternalConstants.CONST_SESSION_STATE_TOKEN]));
            }

            // The first check triggers the reflection scan of the loaded assemblies.
            if (PageMethodReflector.LogicalMethodCount > 0)
            {
                scriptUrl = ServerHelper.GetApplicationPath(Request) + "/" + InternalConstants.CONST_SCRIPT_URL_PATH + "?q=" + InternalConstants.CONST_RESOURCE_SCRIPT_RENDER_KEY_PAGEMETHODS;
                scriptBlock.AppendLine("<script type='text/javascript' src='" + scriptUrl + "'></script>");
            }

            if (scriptBlock.Length == 0)
            {
                return;
            }

            string scripts = scriptBlock.ToString();

            // The buffered output is discarded and replaced by the rewritten content, and
            // Response.End stops anything else from being written for this request.
            Response.Clear();
            // Only the first matching body tag gets the scripts.
            Response.Write(rgx.Replace(content, match => scripts + match.Value, 1));
            Response.End();
        }

        protected override void InitializePage()
        {
            base.InitializePage();

            this._validator = new CookieScriptValidator(sHttpApplication.CONST_COOKIENAME_TIMER, sHttpApplication.CONST_COOKIENAME_INFO);
            sHttpApplication ssApp = (sHttpApplication)this.Context.ApplicationInstance;

            if (!ssApp.NeedSessionValidation)
            {
                return;
            }

            // The filling handler receives the validator before the renderer that writes it out is
            // registered.
            ssApp.FireSessionFillingHandler(this._validator);

            sHttpApplication.RegisterCookiesRenderer(this.Context, () =>
            {
                if (this.isRendered)
                {
                    return;
                }

                this._validator.Render(this.Response);
                this.isRendered = true;
            });
        }
    }

    /// <summary>
    /// Typed-model variant that adds no members of its own.
    /// </summary>
    public abstract class SecurityWebViewPage<TModel> : SecurityWebViewPage
    {
    }
}
