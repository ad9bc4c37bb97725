namespace MeltaNor.JalnoZo.vDataScraper.DataScraper.Enums
{
    /// <summary>
    /// Property Parser - get more info
    /// </summary>
    public enum GetMoreStuffEnum
    {
        /// <summary>
        /// Listed first, so it takes the value 0 and is the enum's default.
        /// </summary>
        None,
        GetAllBranches,
        GetAllRealtyFromAdvertiser
    }
}
