/*
 * Listing-age filters. The values of Last7 and Last30 equal their day counts, and All means no
 * limit.
 */
namespace MeltaNor.JalnoZo.vDataScraper.Business.Enums
{
    public enum RealtyAge
    {
        All = 0,
        Today = 1,
        Last7 = 7,
        Last30 = 30
    }
}
