using System.Collections.Generic;
using System.Linq;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.Enums;

namespace MeltaNor.JalnoZo.vDataScraper.WebPresentation.Source.DataSources
{
    /// <summary>
    /// ObjectDataSource metody parseru
    /// </summary>
    public class MethodEnumDS : AbstractEnumSource<ParserMethod>
    {
        /// <summary>
        /// Přebytečný překrytý přepisovač pro zpřehlednění kódu.
        /// Vrací jednotlivé popisky k jednotlivým hodnotám.
        /// </summary>
        public override string GetText(ParserMethod value)
        {
            // Short labels for the method dropdown. Members without a case fall back to the base
            // text.
            switch (value)
            {
                case ParserMethod.GetInnerTextFromHtmlNode:
                    return "InnerText";

                case ParserMethod.GetHtmlNode:
                    return "HtmlNode";

                case ParserMethod.GetHtmlNodes:
                    return "HtmlNodes";

                case ParserMethod.GetInnerHtmlFromHtmlNode:
                    return "InnerHtml";

                case ParserMethod.GetAttributeFromHtmlNode:
                    return "Attribute";
            }
            return base.GetText(value);
        }

        /// <summary>
        /// Vrátí textový popisek a číselnou hodnotu výčtu v KeyValue párech.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<KeyValuePair<string, int>> GetTextAndIntValues()
        {
            // The number is used as the dropdown value; Filter parses it back into ParserMethod
            // when saving.
            return GetValues().Select(value => new KeyValuePair<string, int>(GetText(value), (int)value));
        }
    }
}
