// Stand-in for AjaxControlToolkit's TabContainer and TabPanel (the package is not served here):
// only the members the project uses; tabs are switched on the client by a small inline script.
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    [ParseChildren(typeof(TabPanel))]
    public class TabContainer : WebControl
    {
        public int ActiveTabIndex { get; set; }

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.Write("<ul class=\"ajax__tab_header\">");
            int index = 0;
            foreach (Control control in Controls)
            {
                var panel = control as TabPanel;
                if (panel == null) continue;
                // The header links only show and hide panels in the browser and post nothing back,
                // so ActiveTabIndex keeps its server value across postbacks, unlike the toolkit,
                // which sends the active tab back in its client state.
                writer.Write("<li><a href=\"#\" onclick=\"var c=document.getElementById('{0}').children,i;for(i=1;i<c.length;i++)c[i].style.display=(i=={1})?'':'none';return false;\">{2}</a></li>",
                    ClientID, ++index, panel.HeaderText);
            }
            writer.Write("</ul>");
            index = 0;
            foreach (Control control in Controls)
            {
                var panel = control as TabPanel;
                if (panel == null) continue;
                panel.Style["display"] = index++ == ActiveTabIndex ? string.Empty : "none";
                panel.RenderControl(writer);
            }
        }
    }

    public class TabPanel : WebControl, INamingContainer
    {
        public string HeaderText { get; set; }

        [Browsable(false), PersistenceMode(PersistenceMode.InnerProperty), TemplateInstance(TemplateInstance.Single)]
        public ITemplate ContentTemplate
        {
            get { return contentTemplate; }
            set
            {
                contentTemplate = value;
                if (value != null)
                {
                    value.InstantiateIn(this);
                }
            }
        }

        private ITemplate contentTemplate;

        protected override HtmlTextWriterTag TagKey
        {
            get { return HtmlTextWriterTag.Div; }
        }
    }
}
