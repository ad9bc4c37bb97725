namespace MeltaNor.JalnoZo.vDataScraper.WebPresentation {
    public partial class RealtyDetail {
        protected global::System.Web.UI.WebControls.Repeater rptPhotoGallery;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trClientKey;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow trEnergyLabel;
        protected global::System.Web.UI.WebControls.Repeater repTags;
    }
}
