namespace MeltaNor.JalnoZo.vDataScraper.WebPresentation {
    public partial class RealtyList {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divCount;
        protected global::System.Web.UI.WebControls.Panel search;
        protected global::System.Web.UI.WebControls.TextBox txtLocality;
        protected global::System.Web.UI.WebControls.DropDownList ddlType;
        protected global::System.Web.UI.WebControls.DropDownList ddlOperation;
        protected global::System.Web.UI.WebControls.TextBox txtPriceFrom;
        protected global::System.Web.UI.WebControls.TextBox txtPriceTo;
        protected global::System.Web.UI.WebControls.LinkButton searchBtn;
        protected global::System.Web.UI.WebControls.Repeater rptTabHeader;
        protected global::System.Web.UI.WebControls.Repeater rptTabContent;
        protected global::System.Web.UI.WebControls.LinkButton LinkButton1;
        protected global::System.Web.UI.WebControls.LinkButton LinkButton2;
        protected global::System.Web.UI.WebControls.ListView lwResult;
        protected global::System.Web.UI.WebControls.ObjectDataSource odsProperties;
        protected global::System.Web.UI.WebControls.DataPager dataPager;
    }
}
