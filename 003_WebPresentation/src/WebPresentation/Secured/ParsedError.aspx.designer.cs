namespace MeltaNor.JalnoZo.vDataScraper.WebPresentation.Secured
{
    public partial class ParsedError
    {
        protected global::System.Web.UI.WebControls.DropDownList ddlServers;

        protected global::System.Web.UI.WebControls.DropDownList ddlErrorType;

        protected global::System.Web.UI.WebControls.ObjectDataSource odsErrorType;

        protected global::System.Web.UI.WebControls.TextBox tbFulltext;

        protected global::System.Web.UI.WebControls.Button btnFilter;

        protected global::System.Web.UI.WebControls.Label lCount;

        protected global::System.Web.UI.WebControls.ListView lvErrors;

        protected global::System.Web.UI.WebControls.ObjectDataSource odsErrors;

        protected global::System.Web.UI.WebControls.DataPager dpPager;
    }
}
