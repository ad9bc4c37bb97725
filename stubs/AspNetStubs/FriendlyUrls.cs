// Stand-in for Microsoft.AspNet.FriendlyUrls (not served here): the "AspNet.FriendlyUrls.SwitchView" route,
// WebFormsFriendlyUrlResolver.IsMobileView and a module that renders root pages on ~/Site.Mobile.master
// in the mobile view. The chosen view is kept in a cookie; without it the browser's capabilities decide.
using System;
using System.Web;
using System.Web.Routing;
using System.Web.UI;

namespace Microsoft.AspNet.FriendlyUrls
{
    public static class RouteCollectionExtensions
    {
        public static void EnableFriendlyUrls(this RouteCollection routes)
        {
            // Only the view-switch route is added here, while the library's EnableFriendlyUrls
            // also serves .aspx pages at extensionless URLs, so in this stub pages keep their
            // .aspx addresses.
            routes.Add("AspNet.FriendlyUrls.SwitchView", new Route("__FriendlyUrls_SwitchView/{view}", new SwitchViewHandler()));
        }
    }

    public class SwitchViewHandler : IRouteHandler, IHttpHandler
    {
        internal const string CookieName = "__FriendlyUrls_View";

        public bool IsReusable
        {
            get { return true; }
        }

        public IHttpHandler GetHttpHandler(RequestContext requestContext)
        {
            return this;
        }

        public void ProcessRequest(HttpContext context)
        {
            var view = context.Request.RequestContext.RouteData.Values["view"] as string;
            context.Response.Cookies.Set(new HttpCookie(CookieName, view) { Path = "/" });
            var returnUrl = context.Request.QueryString["ReturnUrl"];
            context.Response.Redirect(string.IsNullOrEmpty(returnUrl) || !returnUrl.StartsWith("/") ? "~/" : returnUrl);
        }
    }

    public class ViewSwitcherModule : IHttpModule
    {
        private const string MobileMaster = "~/Site.Mobile.master";

        public void Init(HttpApplication application)
        {
            application.PreRequestHandlerExecute += (sender, e) =>
            {
                var context = ((HttpApplication)sender).Context;
                var page = context.Handler as Page;
                if (page != null && Resolvers.WebFormsFriendlyUrlResolver.IsMobileView(new HttpContextWrapper(context)))
                {
                    page.PreInit += (s, a) =>
                    {
                        if (!string.IsNullOrEmpty(page.MasterPageFile) && page.MasterPageFile.LastIndexOf('/') <= 1)
                        {
                            page.MasterPageFile = MobileMaster;
                        }
                    };
                }
            };
        }

        public void Dispose()
        {
        }
    }
}

namespace Microsoft.AspNet.FriendlyUrls.Resolvers
{
    public class WebFormsFriendlyUrlResolver
    {
        public static bool IsMobileView(HttpContextBase httpContext)
        {
            var cookie = httpContext.Request.Cookies[SwitchViewHandler.CookieName];
            if (cookie != null && !string.IsNullOrEmpty(cookie.Value))
            {
                return string.Equals(cookie.Value, "Mobile", StringComparison.OrdinalIgnoreCase);
            }
            return httpContext.Request.Browser != null && httpContext.Request.Browser.IsMobileDevice;
        }
    }
}
