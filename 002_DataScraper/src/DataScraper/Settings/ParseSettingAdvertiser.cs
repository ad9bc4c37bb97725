/*
 * Holds serializable advertiser parse settings: index paths to crawl and, for each advertiser
 * field, a list of ParseSettingItem extraction rules. The constructor creates every list empty, so
 * a new instance can be iterated without null checks. It also sets a default pattern for taking
 * the advertiser id out of a URL.
 */
using System.Collections.Generic;

namespace MeltaNor.JalnoZo.vDataScraper.DataScraper.Settings
{
    /// <summary>
    /// Advertiser Parser Settings
    /// </summary>
    [System.Serializable]
    public class ParseSettingAdvertiser
    {
        public ParseSettingAdvertiser()
        {
             IndexPaths = new List<ParseSettingPath>();
             AddressNodeXPath = new List<ParseSettingItem>();
             EmailXPath = new List<ParseSettingItem>();
             InfoXPath = new List<ParseSettingItem>();
             NameXPath = new List<ParseSettingItem>();
             LogoUrlXPath = new List<ParseSettingItem>();
             PhonesXPath = new List<ParseSettingItem>();
             WWWXPath = new List<ParseSettingItem>();

             // The default pattern keeps the trailing digits, e.g. a URL ending in "/agent/123"
             // yields "123"; a URL with no trailing digit gives no match.
             IdMatchRegEx = @"\d+$";
        }
        public List<ParseSettingItem> AddressNodeXPath { get; set; }
        public List<ParseSettingItem> EmailXPath { get; set; }
        /// <summary>
        /// Extract from Url
        /// </summary>
        public string IdMatchRegEx { get; set; }
        public List<ParseSettingItem> InfoXPath { get; set; }
        public List<ParseSettingItem> NameXPath { get; set; }
        public List<ParseSettingPath> IndexPaths { get; set; }
        public List<ParseSettingItem> LogoUrlXPath { get; set; }
        public List<ParseSettingItem> PhonesXPath { get; set; }
        public List<ParseSettingItem> WWWXPath { get; set; }
    }
}
