/*
 * Holds serializable property-listing parse settings. These are index paths that enumerate listing
 * pages and, for each field (caption, price, address, GPS, pictures and others), a list of
 * ParseSettingItem rules. The constructor creates every list empty, so a new instance can be
 * iterated without null checks.
 */
using System.Collections.Generic;

namespace MeltaNor.JalnoZo.vDataScraper.DataScraper.Settings
{
    /// <summary>
    /// Property Parser Settings
    /// </summary>
    [System.Serializable]
    public class ParseSettingProperty
    {
        public ParseSettingProperty()
        {
            IndexPaths = new List<ParseSettingPath>();
            CaptionXPath = new List<ParseSettingItem>();
            DescriptionXPath = new List<ParseSettingItem>();
            AttributesContainerXPath = new List<ParseSettingItem>();
            AdvertiserIdXPath = new List<ParseSettingItem>();
            PriceXPath = new List<ParseSettingItem>();
            AddressXPath = new List<ParseSettingItem>();
            AddressMapGpsXPath = new List<ParseSettingItem>();
            OperationXPath = new List<ParseSettingItem>();
            TypeXPath = new List<ParseSettingItem>();
            PictureCollectionXPath = new List<ParseSettingItem>();

        // The default detail-id pattern keeps a string's trailing digits, e.g. "/detail/4521"
        // gives "4521"; a string not ending in a digit gives no match.
        PropertyDetailIdMatchRegEx = @"\d+$";
        }
        public List<ParseSettingItem> AttributesContainerXPath { get; set; }
        public List<ParseSettingItem> CaptionXPath { get; set; }
        public List<ParseSettingItem> DescriptionXPath { get; set; }
        public List<ParseSettingPath> IndexPaths { get; set; }
        /// <summary>
        /// Extract property detail id
        /// </summary>
        public string PropertyDetailIdMatchRegEx { get; set; }
        public List<ParseSettingItem> AdvertiserIdXPath { get; set; }
        public List<ParseSettingItem> PriceXPath { get; set; }
        public List<ParseSettingItem> AddressXPath { get; set; }
        public List<ParseSettingItem> AddressMapGpsXPath { get; set; }
        public List<ParseSettingItem> TypeXPath { get; set; }
        public List<ParseSettingItem> OperationXPath { get; set; }
        public List<ParseSettingItem> PictureCollectionXPath { get; set; }
    }
}
