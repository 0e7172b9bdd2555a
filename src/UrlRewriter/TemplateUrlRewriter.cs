#region Using Directives

using System;
using System.IO;
using System.Web;

#endregion

namespace PRINETOR.Web.UrlRewriter
{
    internal static class TemplateUrlRewriter
    {
        /// <summary>
        /// Sets, for each type in order, a new instance of it over the response's current Filter.
        /// </summary>
        internal static void RegisterUrlFilters(HttpContextBase context, Type[] rewriterTypes)
        {
            var application = (sHttpApplication)context.ApplicationInstance;
            foreach (Type rewriterType in rewriterTypes)
            {
                context.Response.Filter = (Stream)Activator.CreateInstance(rewriterType, context.Response.Filter, application);
            }
        }
    }
}
