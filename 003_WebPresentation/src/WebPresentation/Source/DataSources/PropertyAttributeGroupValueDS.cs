/*
 * Turns PropertyAttributeGroupValue members into label/integer pairs for data binding. It offers
 * two lists: one with Czech display labels from the GetText switch, and one with the raw constant
 * names. Both lists walk every enum value through the base GetValues, so they come in the order
 * Enum.GetValues returns them, and each pair keeps the member's integer value.
 */
using MeltaNor.JalnoZo.vDataScraper.Business.EntityEnumsValues;
using System.Linq;
using System.Collections.Generic;

namespace MeltaNor.JalnoZo.vDataScraper.WebPresentation.Source.DataSources
{
    public class PropertyAttributeGroupValueDS : AbstractEnumSource<PropertyAttributeGroupValue>
    {
        /// <summary>
        /// Překrytý přepisovač vracející přeložené popisky.
        /// </summary>
        public override string GetText(PropertyAttributeGroupValue value)
        {
            switch (value)
            {
                case PropertyAttributeGroupValue.Disposition: return "Dispozice";
                case PropertyAttributeGroupValue.House: return "Dům";
                case PropertyAttributeGroupValue.Commerce: return "Komerční využití";
                case PropertyAttributeGroupValue.Land: return "Pozemek";
                case PropertyAttributeGroupValue.Other: return "Jiné";
                case PropertyAttributeGroupValue.Placemenent: return "Umístění";
                case PropertyAttributeGroupValue.Status: return "Stav";
                case PropertyAttributeGroupValue.Construciton: return "Konstrukce objektu";
                case PropertyAttributeGroupValue.Ownership: return "Vlastnictví";
                case PropertyAttributeGroupValue.Equipment: return "Vybavení";
                case PropertyAttributeGroupValue.Electricity: return "Elektřina";
                case PropertyAttributeGroupValue.Gas: return "Plyn";
                case PropertyAttributeGroupValue.Gully: return "Odpad";
                case PropertyAttributeGroupValue.Heating: return "Topení";
                case PropertyAttributeGroupValue.Locality: return "Lokalita";
                case PropertyAttributeGroupValue.Protection: return "Ochrana";
                case PropertyAttributeGroupValue.DriveWay: return "Příjezdová cesta";
                case PropertyAttributeGroupValue.Telekomunication: return "Telekomunikace";
                case PropertyAttributeGroupValue.Transport: return "Doprava v okolí";
                case PropertyAttributeGroupValue.Water: return "Voda";
            }

            // Unlisted members fall back to ToString, not to the base implementation. ToString
            // yields the constant name, or the number for a value with no named member, where the
            // base Enum.GetName would return null.
            return value.ToString();
        }

        /// <summary>
        /// Vrací IEnumurable textových popisků a číselných hodnot výčtu v KeyValue párech přeložených.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<KeyValuePair<string, int>> GetTextAndIntValuesTranslated()
        {
            // Labels come through the overridden GetText. For example, Water yields ("Voda", its
            // integer value).
            return GetValues().Select(value => new KeyValuePair<string, int>(GetText(value), (int)value));
        }

        /// <summary>
        ///  Vrací IEnumurable textových popisků a číselných hodnot výčtu v KeyValue párech bez překladu.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<KeyValuePair<string, int>> GetTextAndIntValues()
        {
            // Uses ToString instead of GetText, so the labels are the constant names as declared,
            // e.g. "Water" rather than "Voda". The integer keys match the translated list, so the
            // two lists line up value by value.
            return GetValues().Select(value => new KeyValuePair<string, int>(value.ToString(), (int)value));
        }
    }
}
