/*
 * Integer codes for the listing operation, which is either buying or renting.
 */
namespace MeltaNor.JalnoZo.vDataScraper.Business.EntityEnumsValues
{
    public enum PropertyOperationValue
    {
        Buy = 1,
        Rent = 2,
    }
}
