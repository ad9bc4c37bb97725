/*
 * Shows the detail page for a single realty chosen by the "id" query value. The entity and its
 * related data are loaded once per request and cached. Page_Load ends the response with 404 when
 * nothing is found. This means OnPreRender and the markup helpers can use CurrentProperty without
 * null checks. OnPreRender binds the photo gallery and tags, shows or hides optional rows, and
 * registers the client map start-up script. That script reads coordinates from
 * GetLatitudeLongitude.
 */
using System;
using System.Linq;
using System.Web.UI;
using MeltaNor.JalnoZo.vDataScraper.Business;
using MeltaNor.JalnoZo.vDataScraper.Business.Entities;
using MeltaNor.JalnoZo.vDataScraper.Business.Enums;
using MeltaNor.JalnoZo.vDataScraper.WebPresentation.Extensions;

namespace MeltaNor.JalnoZo.vDataScraper.WebPresentation {
    public partial class RealtyDetail : Page {
        private Realty currentProperty;
        public Realty CurrentProperty {
            get {
                // A null cache forces a fresh lookup, so a missing id is looked up again on each
                // access.
                if (currentProperty == null) {
                    string propertyIDstr = Request.QueryString["id"];
                    if (!string.IsNullOrEmpty(propertyIDstr)) {
                        int propertyID;
                        // A non-numeric id leaves propertyID at 0. The check below then skips the
                        // query.
                        int.TryParse(propertyIDstr, out propertyID);
                        if (propertyID > 0) {
                            using (Facade df = new Facade()) {
                                // The Include calls load every navigation property the page reads
                                // while the context is still open. After the using block disposes
                                // it, those properties cannot be loaded on demand.
                                currentProperty = df.Context.RealtySet
                                    .Include("Contact")
                                    .Include("Advertiser")
                                    .Include("PriceUnit")
                                    .Include("RealtyAttribute")
                                    .Include("RealtyAttribute.Attribute")
                                    .Include("Address")
                                    .Include("Advertiser.Address")
                                    .Include("Operation")
                                    .Include("Type")
                                    .Where(x => x.ID == propertyID).FirstOrDefault();
                            }
                        }
                    }
                }
                return currentProperty;
            }
        }

        protected string RenderRow(string caption, string htmlContent, bool isVisible = true, string trClass = "", string tdCaptionCss = "gray", string tdContentClass = "") {
            if (!isVisible) {
                return string.Empty;
            }

            // Caption and content go in without encoding, so htmlContent must already be valid
            // markup.
            return string.Format("<tr class=\"{2}\"><td class=\"{3}\">{0}</td><td class=\"{4}\">{1}</td></tr>", caption, htmlContent, trClass, tdCaptionCss, tdContentClass);
        }

        protected string GetLatitudeLongitude() {
            if (CurrentProperty.AddressId.GetValueOrDefault() > 0 && CurrentProperty.Address != null) {
                if (CurrentProperty.Address.UirLatitude > 0) {
                    if (CurrentProperty.Address.UirLongitude > 0) {
                        // The result has the form 'lat','lng' for a JavaScript argument list.
                        // Commas become dots so that a culture with a decimal comma, such as
                        // 50,08, still yields '50.08'. A zero or negative coordinate on either
                        // axis gives an empty string instead.
                        return "'" + CurrentProperty.Address.UirLatitude.GetValueOrDefault().ToString().Replace(",", ".") + "','" + CurrentProperty.Address.UirLongitude.GetValueOrDefault().ToString().Replace(",", ".") + "'";
                    }
                }
            }
            return string.Empty;
        }

        protected override void OnPreRender(EventArgs e) {
            base.OnPreRender(e);

            ScriptManager.RegisterStartupScript(this, this.GetType(), "MapInit", "InitializeMap();", true);

            rptPhotoGallery.DataSource = CurrentProperty.PhotosCollection;
            rptPhotoGallery.DataBind();
            
            trClientKey.Visible = !string.IsNullOrEmpty(CurrentProperty.AdvertiserContractId);
            // A null label takes the default value before the comparison with Unspecified.
            trEnergyLabel.Visible = CurrentProperty.EnergyLabelEnum.GetValueOrDefault() != (int)EnergyLabel.Unspecified;

            repTags.DataSource = CurrentProperty.GetTagValues();
            repTags.DataBind();
        }

        protected void Page_Load(object sender, EventArgs e) {
            if (CurrentProperty == null) {
                Response.StatusCode = 404;
                Response.Write("Nemovitost nebyla nalezena.");
                // Response.End stops the page here, so the later events that dereference
                // CurrentProperty never run for a missing realty.
                Response.End();
            }
        }
    }
}
