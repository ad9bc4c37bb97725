/*
 * Holds one listing's values as scraped text, with its advertiser, its broker and a dictionary of
 * named attributes attached; values such as Price stay strings here.
 */
namespace MeltaNor.JalnoZo.vDataScraper.DataScraper.DataClasses
{
    public class PropertyDetail
    {
        public string Address { get; set; }

        public string AdressMapGPS { get; set; }
        public ClientDetail Advertiser { get; set; }

        public string AdvertiserOwnId { get; set; }
        public AttributesDictionary Attributes { get; set; }

        public BrokerDetail Broker { get; set; }

        public string Caption { get; set; }

        public string Description { get; set; }

        public string Operation { get; set; }

        public string OwnID { get; set; }
        public string PicturesUrl { get; set; }
        public string Price { get; set; }
        public string SourceUrl { get; set; }
        public string Type { get; set; }
    }
}
