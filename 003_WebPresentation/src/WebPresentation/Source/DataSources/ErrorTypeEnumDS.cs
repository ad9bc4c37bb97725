/*
 * Supplies ErrorTypeEnum values to data-bound controls as label/value pairs. Each member listed in
 * the switch gets a fixed display label, and the pairs carry either the enum value or its integer.
 */
using System.Collections.Generic;
using System.Linq;
using MeltaNor.JalnoZo.vDataScraper.Business.Enums;

namespace MeltaNor.JalnoZo.vDataScraper.WebPresentation.Source.DataSources
{
    /// <summary>
    /// ObjectDataSource typy chyby.
    /// </summary>
    public class ErrorTypeEnumDS : AbstractEnumSource<ErrorTypeEnum>
    {
        /// <summary>
        /// Přebytečný překrytý přepisovač navracející jednotlivé popisky k enumům.
        /// </summary>
        public override string GetText(ErrorTypeEnum value)
        {
            switch (value)
            {
                case ErrorTypeEnum.Parser:
                    return "Parser";

                case ErrorTypeEnum.Converter:
                    return "Converter";

                case ErrorTypeEnum.ConverterAttribute:
                    return "Converter-atribut";

                case ErrorTypeEnum.ConverterAttributeValue:
                    return "Converter-AtValue";

                case ErrorTypeEnum.System:
                    return "System";
                case ErrorTypeEnum.App:
                    return "Aplikace";

                case ErrorTypeEnum.Extensions:
                    return "Rozšíření";
            }
            // A member not listed in the switch falls back to the base GetText, which returns the
            // constant's name through Enum.GetName.
            return base.GetText(value);
        }

        /// <summary>
        /// Vytvoří textový popisek a číselnou hodnotu v párech.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<KeyValuePair<string, int>> GetTextAndIntValues()
        {
            // Pairs each label with the underlying integer, so a bound control's value is a number
            // rather than a constant name. For example, Converter yields ("Converter", its integer
            // value).
            return GetValues().Select(value => new KeyValuePair<string, int>(GetText(value), (int)value));
        }
    }
}
