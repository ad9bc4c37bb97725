/*
 * Energy rating letters A to G, where 0 means no rating was given.
 */
namespace MeltaNor.JalnoZo.vDataScraper.Business.Enums
{
    public enum EnergyLabel
    {
        Unspecified = 0,
        A = 1,
        B = 2,
        C = 3,
        D = 4,
        E = 5,
        F = 6,
        G = 7
    }
}
