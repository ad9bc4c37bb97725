using System.Collections.Generic;
using MeltaNor.JalnoZo.vDataScraper.WebPresentation.Enums;

namespace MeltaNor.JalnoZo.vDataScraper.WebPresentation.Source.DTO
{
    /// <summary>
    /// DTO pro filtry
    /// </summary>
    public class UIFilterDTO
    {
        /// <summary>
        /// Kategorie filtru
        /// </summary>
        public FilterForDisplayCategory Category { get; set; }
        /// <summary>
        /// Název filtru
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Kolekce hodnot
        /// </summary>
        public List<List<KeyValuePair<string, string>>> ValueCollection { get; set; }
    }
}
