/*
 * Reads a listing page: the links matched by the setting's XPath become the page's result list,
 * and the first link matched by NextXPath gives the next listing page's URL, so a caller can walk
 * paged listings until NextPageUrl returns null. Both href values pass through GetAnchor before
 * use.
 */
namespace MeltaNor.JalnoZo.vDataScraper.DataScraper.PageParser.Default.Base
{
    #region Using Directives

    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Settings;

    #endregion

    internal class IndexPageParser : IndexPageParserBase<string>
    {
        #region Fields

        /// <summary>
        /// Supplies both XPath expressions; it is set once in either constructor and read on every
        /// call.
        /// </summary>
        private ParseSettingPath settingPath;

        #endregion

        #region Constructors and Destructors

        public IndexPageParser(ParseSettingPath settingPath)
        {
            this.settingPath = settingPath;
        }

        public IndexPageParser(string url, ParseSettingPath settingPath, Encoding defaultEncoding = null)
            : base(url, defaultEncoding)
        {
            this.settingPath = settingPath;
        }

        #endregion

        #region Public Properties

        public override string NextPageUrl
        {
            get
            {
                if (this.Page.DocumentNode != null)
                {
                    // Only the first matched node counts, so an XPath matching several pager links
                    // yields the first one in document order.
                    var listOfNode = this.GetHtmlNodes(this.settingPath.NextXPath, null);
                    if (listOfNode != null && listOfNode.Count > 0)
                    {
                        var anchor = listOfNode[0];
                        if (anchor != null)
                        {
                            var hrefAttribute = anchor.Attributes[@"href"].Value;
                            return this.GetAnchor(hrefAttribute);
                        }
                    }
                }

                return null;
            }
        }

        #endregion

        #region Protected Methods

        protected override List<string> GetPageParseResults()
        {
            var result = new List<string>();

            if (this.Page.DocumentNode != null)
            {
                var listOfNode = this.GetHtmlNodes(this.settingPath.XPath, null);
                if (listOfNode != null && listOfNode.Count > 0)
                {
                    // Nodes without an href are skipped rather than failing the whole page, so the
                    // result count can be lower than the number of matched nodes.
                    foreach (var anchor in listOfNode.Where(x => x.Attributes[@"href"] != null))
                    {
                        result.Add(this.GetAnchor(anchor.Attributes[@"href"].Value));
                    }
                }
            }

            return result;
        }

        #endregion
    }
}
