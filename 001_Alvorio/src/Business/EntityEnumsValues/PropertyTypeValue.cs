/*
 * Integer codes for the broad kind of property, from flat to other.
 */
namespace MeltaNor.JalnoZo.vDataScraper.Business.EntityEnumsValues
{
    public enum PropertyTypeValue
    { 
        Flat = 1,
        House = 2,
        Land = 3,
        Commercial = 4,
        Other = 5
    }
}
