using System.Web.Mvc;
using PRINETOR.Web.Mvc;

namespace Example
{
    public class HomeController : Controller
    {
        public ActionResult Index()
        {
            return View();
        }

        [PageScriptMethod]
        public ActionResult Add(int first, int second)
        {
            return Json(new { sum = first + second });
        }
    }

    /// <summary>
    /// The Web API of /svc, called with the headers CallType: -999 and sAuthenticationHeader.
    /// </summary>
    public class DataController : Controller
    {
        public ActionResult Echo(string text)
        {
            return Json(new { echo = text }, JsonRequestBehavior.AllowGet);
        }
    }
}
