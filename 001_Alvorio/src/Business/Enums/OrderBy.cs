/*
 * Result sort orders. Value 0 is DateTimeDescBonity, but RealtySearchObject starts with
 * DateTimeDesc.
 */
namespace MeltaNor.JalnoZo.vDataScraper.Business.Enums
{
    public enum OrderBy
    {
        DateTimeDescBonity = 0,
        PriceAsc = 2,
        DateTimeDesc = 1,
        PriceDesc = 3,
        Nearest = 4,
        AdvertiserAsc = 5
    }
}
