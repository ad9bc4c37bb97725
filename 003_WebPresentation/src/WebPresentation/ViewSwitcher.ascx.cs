/*
 * Builds a link for switching between the desktop and mobile views. It detects the current view,
 * names the other one, and forms the URL of the FriendlyUrls switch-view route, with the current
 * raw URL attached as ReturnUrl.
 */
using Microsoft.AspNet.FriendlyUrls.Resolvers;
using Microsoft.AspNet.FriendlyUrls;
using System;
using System.Web.Routing;
using System.Web;
using System.Web.UI;

namespace MeltaNor.JalnoZo.vDataScraper.WebPresentation
{
    public partial class ViewSwitcher : System.Web.UI.UserControl
    {
        protected string CurrentView { get; private set; }
        protected string AlternateView { get; private set; }
        protected string SwitchUrl { get; private set; }
        protected void Page_Load(object sender, EventArgs e)
        {
            bool usingMobileView = WebFormsFriendlyUrlResolver.IsMobileView(new HttpContextWrapper(Context));
            CurrentView = usingMobileView ? "Mobile" : "Desktop";
            AlternateView = usingMobileView ? "Desktop" : "Mobile";

            const string switchViewRouteName = "AspNet.FriendlyUrls.SwitchView";
            RouteBase switchViewRoute = System.Web.Routing.RouteTable.Routes[switchViewRouteName];
            // If the switch-view route is not registered, the control hides itself and renders no
            // link.
            if (switchViewRoute == null)
            {
                this.Visible = false;
                return;
            }

            string url = this.GetRouteUrl(switchViewRouteName, new { view = AlternateView });
            // The raw URL is encoded so that its own query string stays inside the single
            // ReturnUrl parameter. For example, /Page?a=1 becomes ReturnUrl=%2fPage%3fa%3d1.
            url += "?ReturnUrl=" + HttpUtility.UrlEncode(Request.RawUrl);
            this.SwitchUrl = url;
        }
    }
}
