/*
 * Integer codes for property attribute groups. Each value matches the number in the section
 * headers of PropertyAttributeValue, from Disposition(1) to Water(21); members keep their spelling
 * as written.
 */
namespace MeltaNor.JalnoZo.vDataScraper.Business.EntityEnumsValues
{
    public enum PropertyAttributeGroupValue
    {
        Disposition = 1,
        House = 2,
        Commerce = 3,
        Land = 4,
        Other = 5,
        Placemenent = 6,
        Status = 7,
        Construciton = 8,
        Ownership = 9,
        Equipment = 10,
        Electricity = 11,
        Gas = 12,
        Gully = 13,
        Heating = 14,
        Locality = 15,
        Protection = 16,
        DriveWay = 17,
        Development = 18,
        Telekomunication = 19,
        Transport = 20,
        Water = 21,

    }
}
