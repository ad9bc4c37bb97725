/*
 * Sets up routing through EnableFriendlyUrls, which adds the __FriendlyUrls_SwitchView/{view}
 * route that stores the chosen view in a cookie and redirects.
 */
using System.Web.Routing;
using Microsoft.AspNet.FriendlyUrls;

namespace MeltaNor.JalnoZo.vDataScraper.WebPresentation
{
    public static class RouteConfig
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            routes.EnableFriendlyUrls();
        }
    }
}
