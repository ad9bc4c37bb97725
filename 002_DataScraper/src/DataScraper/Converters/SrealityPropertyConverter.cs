/*
 * Supplies PropertyConverterBase with the listing's source address split into its path pieces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.Converters.Base;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.DataClasses;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.Settings;

namespace MeltaNor.JalnoZo.vDataScraper.DataScraper.Converters
{
    class SrealityPropertyConverter : PropertyConverterBase
    {
        public SrealityPropertyConverter(ParseSetting pSetting, Dictionaries dics) : base(pSetting, dics) { }

        protected override List<string> GetTypeIdSource()
        {
            return Property.SourceUrl.Split('/').ToList();
        }
    }
}
