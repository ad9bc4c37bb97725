/*
 * Marks whether a URL list is for properties or advertisers, numbered from one.
 */
namespace MeltaNor.JalnoZo.vDataScraper.DataScraper.Enums
{
    public enum UrlListForEnum
    {
        Property = 1, 
        Advertiser = 2
    }
}
