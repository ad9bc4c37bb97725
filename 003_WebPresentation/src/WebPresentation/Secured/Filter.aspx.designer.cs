namespace MeltaNor.JalnoZo.vDataScraper.WebPresentation.Secured
{
    public partial class Filter
    {
        protected global::System.Web.UI.WebControls.DropDownList ddlServers;

        protected global::System.Web.UI.WebControls.Button lbSave;

        protected global::System.Web.UI.UpdatePanel upFilters;

        protected global::System.Web.UI.WebControls.ListView lvFilters;
    }
}
