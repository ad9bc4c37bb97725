/*
 * Runs a query-string-driven realty search. SearchObject is parsed from the URL once per request,
 * with the page size fixed at 10. On first load, Page_Load redirects to a URL built from the
 * search object when "c" is absent. It then fills the type and operation lists and the attribute
 * tabs. OnPreRender copies the search back into those controls. BtnSearch_Click either rebuilds
 * the search from the controls or changes the sort order, then redirects. The new GET request is
 * therefore the only place where results are produced. The data source, pager and result count all
 * read the same SearchObject.
 */
using MeltaNor.JalnoZo.vDataScraper.Business;
using MeltaNor.JalnoZo.vDataScraper.Business.Entities;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using MeltaNor.JalnoZo.vDataScraper.WebPresentation.Extensions;
using MeltaNor.JalnoZo.vDataScraper.WebPresentation.Source.DataSources;
using MeltaNor.JalnoZo.vDataScraper.Business.Enums;
using MeltaNor.JalnoZo.vDataScraper.Business.EntityEnumsValues;

namespace MeltaNor.JalnoZo.vDataScraper.WebPresentation {
    public partial class RealtyList : Page {
        private RealtySearchObject searchObjectCached;
        protected RealtySearchObject SearchObject {
            get {
                if (searchObjectCached == null) {
                    // The query string is copied into a new NameValueCollection before it is
                    // converted into the search object.
                    searchObjectCached = new NameValueCollection(this.Page.Request.QueryString).ToQueryString().ToPropertySearchObject();
                    // This overrides any parsed value. It is also the page size used by
                    // DataPager_Init.
                    searchObjectCached.MaxCount = 10;
                }
                return searchObjectCached;
            }
        }

        protected override void OnPreRender(EventArgs e) {
            base.OnPreRender(e);

            // Controls are filled only on GET requests. On a postback, the click handler reads
            // what the user entered and then redirects.
            if (!this.Page.IsPostBack) {
                txtLocality.Text = SearchObject.DistanceCenterCaption;

                if (ddlType.Items.Count > 0 && SearchObject.Types != null) {
                    // Each dropdown selects one item, so only the first stored ID is shown. An
                    // empty list gives 0, which leaves the default selection in place.
                    int id = SearchObject.Types.FirstOrDefault();
                    if (id > 0) {
                        ddlType.SelectedValue = id.ToString();
                    }
                }
                if (ddlOperation.Items.Count > 0 && SearchObject.Operations != null) {
                    int id = SearchObject.Operations.FirstOrDefault();
                    if (id > 0) {
                        ddlOperation.SelectedValue = id.ToString();
                    }
                }

                // Every tab item holds a "cblTags" checkbox list. Checkbox values are parsed as
                // integer IDs and ticked when they appear in AttributesAll.
                List<CheckBoxList> controls = rptTabContent.Items.Cast<RepeaterItem>().Select(s => s.FindControl("cblTags") as CheckBoxList).ToList();
                var listItems = controls.SelectMany(s => s.Items.Cast<ListItem>()).ToList();
                foreach (var item in listItems) {
                    item.Selected = SearchObject.AttributesAll.Contains(int.Parse(item.Value));
                }

                SetTextbox(txtPriceFrom, SearchObject.PriceFrom);
                SetTextbox(txtPriceTo, SearchObject.PriceTo);
            }
        }

        private void SetTextbox(TextBox textbox, int value) {
            // Zero or negative values leave the box as it is, so an unset price shows as blank
            // rather than 0.
            if (value > 0) {
                textbox.Text = value.ToString();
            }
        }

        protected List<Business.Entities.Attribute> GetTags(int groupId) {
            using (Facade df = new Facade()) {
                // ToList runs the query before the context is disposed.
                return df.Context.AttributeSet.Where(g => g.GroupId == groupId).ToList();
            }
        }

        protected void Page_Load(object sender, EventArgs e) {
            if (string.IsNullOrEmpty(Request.QueryString["c"])) {
                // The redirect target is rebuilt from the parsed search. Response.Redirect with
                // one argument also ends the current request.
                Response.Redirect("~/realtylist.aspx?" + SearchObject.ToQueryString());
            }

            if (!this.Page.IsPostBack) {
                using (Facade df = new Facade()) {
                    ddlType.DataSource = df.Context.TypeRealtySet.ToList();
                    ddlType.DataBind();

                    ddlOperation.DataSource = df.Context.OperationSet.ToList();
                    ddlOperation.DataBind();

                    // Only these nine attribute groups become tabs. Header and content bind to the
                    // same sequence, so tab headers and bodies line up item by item.
                    var ds = new PropertyAttributeGroupValueDS().GetTextAndIntValuesTranslated().Where(x => x.Value == (int)PropertyAttributeGroupValue.Disposition
                        || x.Value == (int)PropertyAttributeGroupValue.House
                        || x.Value == (int)PropertyAttributeGroupValue.Commerce
                        || x.Value == (int)PropertyAttributeGroupValue.Land
                        || x.Value == (int)PropertyAttributeGroupValue.Other
                        || x.Value == (int)PropertyAttributeGroupValue.Status
                        || x.Value == (int)PropertyAttributeGroupValue.Construciton
                        || x.Value == (int)PropertyAttributeGroupValue.Ownership
                        || x.Value == (int)PropertyAttributeGroupValue.Equipment);
                    rptTabHeader.DataSource = rptTabContent.DataSource = ds;
                    rptTabHeader.DataBind();
                    rptTabContent.DataBind();
                }
            }
        }

        protected void BtnSearch_Click(object sender, EventArgs e) {
            IButtonControl button = sender as IButtonControl;

            // Rebuild search object and redirect to realtylist.aspx page
            RealtySearchObject _search = SearchObject;

            // An empty CommandName means the main search button was used. The whole filter is
            // rebuilt, and paging restarts at the first page.
            if (string.IsNullOrEmpty(button.CommandName)) {
                _search.PageIndex = 0;
                if (ddlType.Items.Count > 0 && !string.IsNullOrEmpty(ddlType.SelectedValue)) {
                    _search.Types = new List<int> { int.Parse(ddlType.SelectedValue) };
                } else {
                    _search.Types = new List<int>();
                }
                if (ddlOperation.Items.Count > 0 && !string.IsNullOrEmpty(ddlOperation.SelectedValue)) {
                    _search.Operations = new List<int> { int.Parse(ddlOperation.SelectedValue) };
                } else {
                    _search.Operations = new List<int>();
                }

                _search.DistanceCenterCaption = txtLocality.Text.Trim();

                // If TryParse fails, p is reset to 0, so a bad or empty price-to value never keeps
                // the price-from number. OnPreRender treats 0 as unset.
                int p = 0; int.TryParse(txtPriceFrom.Text, out p); _search.PriceFrom = p;
                int.TryParse(txtPriceTo.Text, out p); _search.PriceTo = p;

                List<CheckBoxList> controls = rptTabContent.Items.Cast<RepeaterItem>().Select(s => s.FindControl("cblTags") as CheckBoxList).ToList();
                // Each checkbox list gives one list of ticked IDs, and empty groups are dropped.
                // For example, tabs with {3,5}, {} and {9} ticked give [[3,5],[9]].
                _search.Attributes = controls
                    .Select(s =>
                        (from ListItem c in s.Items where c.Selected == true
                            select int.Parse(c.Value)).ToList<int>()
                    )
                    .Where(c => c.Count > 0)
                    .ToList<List<int>>();
            } else if (button.CommandName.Equals("order")) {
                // A sort change keeps every other criterion. CommandArgument must match an OrderBy
                // member name, or Enum.Parse throws.
                _search.Order = (OrderBy) Enum.Parse(typeof( OrderBy ), button.CommandArgument);
            } else {
                throw new NotImplementedException(button.CommandName);
            }

            // A redirect rather than a rebind leaves the search stored in the URL, so the results
            // page can be bookmarked and paged.
            string url = "~/realtylist.aspx?" + _search.ToQueryString();
            Response.Redirect(url);
        }

        protected void OdsProperties_Selecting(object sender, ObjectDataSourceSelectingEventArgs e) {
            // The ObjectDataSource select method receives the cached search as its "search"
            // parameter.
            e.InputParameters["search"] = SearchObject;
        }

        protected void OdsProperties_Selected(object sender, ObjectDataSourceStatusEventArgs e) {
            
        }

        protected void DataPager_PreRender(object sender, EventArgs e) {
            
        }

        protected void DataPager_Init(object sender, EventArgs e) {
            DataPager dp = sender as DataPager;
            if (dp == null) {
                throw new ArgumentException("Sender není datapager.", "sender");
            }
            dp.PageSize = SearchObject.MaxCount;
            // The pager uses the same page size as the search and reads the page number from the
            // "p" query value.
            dp.QueryStringField = "p";
        }

        protected void LwResult_DataBound(object sender, EventArgs e) {
            int count = 0;

            if (lwResult.Items.Count > 0) {
                using (Facade df = new Facade()) {
                    count = df.GetPropertiesCount(SearchObject);
                    // The total comes from a separate count query. The text reads "{items on this
                    // page} z {total} nabídek", for example "10 z 1234 nabídek" before number
                    // formatting.
                    divCount.InnerHtml = string.Format("{0} z {1} nabídek", lwResult.Items.Count, count.ToFormattedNumber());
                }
            } else {
                divCount.InnerHtml = string.Empty;
            }
        }
    }
}
