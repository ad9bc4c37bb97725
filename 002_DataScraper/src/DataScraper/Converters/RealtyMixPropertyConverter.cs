/*
 * Converts one scraped listing's type text into the list of strings returned to
 * PropertyConverterBase, and cleans the advertiser contract id after the base conversion has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.Converters.Base;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.DataClasses;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.Settings;

namespace MeltaNor.JalnoZo.vDataScraper.DataScraper.Converters
{
    class RealtyMixPropertyConverter : PropertyConverterBase
    {
        public RealtyMixPropertyConverter(ParseSetting pSetting, Dictionaries dics) : base(pSetting, dics) { }

        /// <summary>
        /// Type is used when it is not empty, otherwise Caption. Only the text after the first
        /// hyphen is kept, so "X - Y - Z" keeps just "Y". The words "Prodej" and "Pronájem" are
        /// then removed and the rest is split on commas, so "X - Prodej A, B" gives " A" and " B"
        /// without trimming.
        /// </summary>
        protected override List<string> GetTypeIdSource()
        {
            var source = !string.IsNullOrEmpty(parsedProperty.Type) ? parsedProperty.Type : parsedProperty.Caption;
            var fullType = source.Split('-');
            if (fullType.Length > 1)
            {
                // předešlá podmínka by důvodu zamezení přístupu do prvku pokud neexistuje
                source = fullType[1].Trim();
            }
            return source.Replace("Prodej", string.Empty).Replace("Pronájem", string.Empty).Split(',').ToList();
        }

        /// <summary>
        /// Runs after the base implementation, so the fixed site prefix is removed from whatever
        /// value the property holds once the base has finished.
        /// </summary>
        protected override void SetRealtyPropertiesByReflexion()
        {
            base.SetRealtyPropertiesByReflexion();

            if (!string.IsNullOrEmpty(Property.AdvertiserContractId))
            {
                Property.AdvertiserContractId = Property.AdvertiserContractId.Replace("REALITYMIX-", string.Empty);
            }
        }
    }
}
