/*
 * Registers MVC's error-handling filter so it applies to every controller action.
 */
using System.Web;
using System.Web.Mvc;

namespace Howdy
{
    public class FilterConfig
    {
        public static void RegisterGlobalFilters(GlobalFilterCollection filters)
        {
            filters.Add(new HandleErrorAttribute());
        }
    }
}
