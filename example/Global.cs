using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using PRINETOR.Web;

namespace Example
{
    public class Global : sHttpApplication
    {
        public Global()
        {
            ApplicationName = "Security Example";
            Version = new Version(1, 2, 3, 4);
        }

        protected void Application_Start()
        {
            RouteTable.Routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}", new { controller = "Home", action = "Index" });
        }

        public override void Init()
        {
            base.Init();
            RegisterSessionFillingHandler(validator => validator.Values["url"] = HttpRuntime.AppDomainAppVirtualPath + "/?expired=1");
        }

        protected void Session_Start()
        {
            GenerateSessionToken();
        }
    }
}
