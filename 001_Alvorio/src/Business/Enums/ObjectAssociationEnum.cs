/*
 * Integer codes for the kind of object something belongs to: a realty, a contact or an advertiser.
 */
namespace MeltaNor.JalnoZo.vDataScraper.Business.Enums
{
    public enum ObjectAssociationEnum
    {
        Realty = 1,
        Contact = 2,
        Advertiser = 3,
    }
}
