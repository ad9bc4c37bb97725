namespace MeltaNor.JalnoZo.vDataScraper.WebPresentation.Enums
{
    /// <summary>
    /// kategorie filtru
    /// </summary>
    public enum FilterForDisplayCategory
    {
        /// <summary>
        /// On/Off
        /// </summary>
        MainSetting = 9,

        /// <summary>
        /// string
        /// </summary>
        MainSettingString = 79,

        /// <summary>
        /// int
        /// </summary>
        MainSettingInt = 89,

        /// <summary>
        /// bool
        /// </summary>
        MainSettingBoolean = 99,

        /// <summary>
        /// advertiser
        /// </summary>
        Advertiser = 1,

        /// <summary>
        /// path
        /// </summary>
        AdvertiserPath = 21,

        /// <summary>
        /// item
        /// </summary>
        AdvertiserItem = 51,

        /// <summary>
        /// string
        /// </summary>
        AdvertiserString = 71,

        /// <summary>
        /// broker
        /// </summary>
        Broker = 2,

        /// <summary>
        /// item
        /// </summary>
        BrokerItem = 52,

        /// <summary>
        /// realty
        /// </summary>
        Realty = 3,

        /// <summary>
        /// path
        /// </summary>
        RealtyPath = 23,

        /// <summary>
        /// item
        /// </summary>
        RealtyItem = 53,

        /// <summary>
        /// string
        /// </summary>
        RealtyString = 73,
    }
}
