namespace PRINETOR.Web.Mvc
{
    using System;
    using System.Web.Mvc;

    /// <summary>
    /// Offers a controller action to the page's JavaScript and validates the session token before it runs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class PageScriptMethodAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            filterContext.HttpContext.ValidateSessionStateKey();
            base.OnActionExecuting(filterContext);
        }
    }
}
