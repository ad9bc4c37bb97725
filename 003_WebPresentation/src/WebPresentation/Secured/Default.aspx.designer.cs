namespace MeltaNor.JalnoZo.vDataScraper.WebPresentation.Secured
{
    public partial class _Default
    {
        protected global::System.Web.UI.WebControls.DropDownList ddlOperationMain;

        protected global::System.Web.UI.WebControls.LinkButton lbPlayAll;

        protected global::System.Web.UI.WebControls.LinkButton lbPauseAll;

        protected global::System.Web.UI.WebControls.LinkButton lbStopAll;

        protected global::System.Web.UI.WebControls.DropDownList ddlTime;

        protected global::System.Web.UI.WebControls.HiddenField hfMaxParsedUrl;

        protected global::System.Web.UI.UpdatePanel upFiltersList;

        protected global::System.Web.UI.WebControls.Button btnRefresh;

        protected global::System.Web.UI.WebControls.ListView lvFilters;
    }
}
