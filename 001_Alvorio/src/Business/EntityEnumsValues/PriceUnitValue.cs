/*
 * Integer codes for the unit a listed price is quoted per, from the whole property down to one
 * hour.
 */
namespace MeltaNor.JalnoZo.vDataScraper.Business.EntityEnumsValues
{
    public enum PriceUnitValue
    {
        Property = 1,
        Month = 2,
        M2 = 3,
        M2_year = 4,
        M2_month = 6,
        Hour = 7,
        Year = 8,
        Day = 9,
    }
}
