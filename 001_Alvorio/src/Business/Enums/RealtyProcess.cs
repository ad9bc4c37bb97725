/*
 * Publication stages of a listing, coded 10 to 50, with 0 meaning unspecified.
 */
namespace MeltaNor.JalnoZo.vDataScraper.Business.Enums
{
    public enum RealtyProcess
    {
        Unspecified = 0,
        ArchivedAdept = 10,
        NotPublished = 20,
        Published = 30,
        Archived = 50
    }
}
