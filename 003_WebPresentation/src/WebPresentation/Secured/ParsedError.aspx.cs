/*
 * Shows a filtered list of errors. On every request the page reports how many errors match the
 * fulltext box, the error-type dropdown and the server dropdown. The filter button then rebinds
 * the list view.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Linq;
using MeltaNor.JalnoZo.vDataScraper.Business;

namespace MeltaNor.JalnoZo.vDataScraper.WebPresentation.Secured
{
    public partial class ParsedError : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            using (var f = new FacadeSecured())
            {
                // The servers are bound only on the first load, so that a postback keeps the
                // user's selected server.
                if (!Page.IsPostBack)
                {
                    ddlServers.DataSource = f.GetFilters(-1).Select(x => new System.Collections.Generic.KeyValuePair<string, int>(x.Name, x.SourceServerId)).ToList();
                    ddlServers.DataBind();
                }

                // The count is recomputed on postbacks too, so the label follows whatever filter
                // values were just submitted.
                lCount.Text = "Aktuální filtr má <strong>" + f.GetErrorsCount(tbFulltext.Text, int.Parse(ddlErrorType.SelectedValue), int.Parse(ddlServers.SelectedValue)) +
                    "</strong> položek.";
            }
        }

        protected void BtnFilter_Click(object sender, EventArgs e)
        {
            lvErrors.DataBind();
        }

    }
}
