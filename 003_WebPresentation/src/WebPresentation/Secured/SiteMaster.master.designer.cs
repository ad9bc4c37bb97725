namespace MeltaNor.JalnoZo.vDataScraper.WebPresentation.Secured
{
    public partial class SiteMaster
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder HeadContent;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder FeaturedContent;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder MainContent;
    }
}
