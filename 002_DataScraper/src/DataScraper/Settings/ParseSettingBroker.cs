/*
 * Holds serializable broker parse settings, with each broker field mapped to a list of
 * ParseSettingItem extraction rules. The constructor creates all five lists empty, so a new
 * instance can be iterated without null checks.
 */
using System.Collections.Generic;

namespace MeltaNor.JalnoZo.vDataScraper.DataScraper.Settings
{
    /// <summary>
    /// Broker Parser Settings
    /// </summary>
    [System.Serializable]
    public class ParseSettingBroker
    {
        public ParseSettingBroker()
        {
            NameXPath = new List<ParseSettingItem>();
            ImgUrlXPath = new List<ParseSettingItem>();
            EmailXPath = new List<ParseSettingItem>();
            PhonesXPath = new List<ParseSettingItem>();
            AdvertiserIdXPath = new List<ParseSettingItem>();
        }
        public List<ParseSettingItem> AdvertiserIdXPath { get; set; }
        public List<ParseSettingItem> EmailXPath { get; set; }
        public List<ParseSettingItem> ImgUrlXPath { get; set; }
        public List<ParseSettingItem> NameXPath { get; set; }
        public List<ParseSettingItem> PhonesXPath { get; set; }
    }
}
