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
                case PropertyAttributeGroupValue.Arrangement: return "Dispozice";
                case PropertyAttributeGroupValue.Building: return "Dům";
                case PropertyAttributeGroupValue.Commercial: return "Komerční využití";
                case PropertyAttributeGroupValue.Construction: return "Pozemek";
                case PropertyAttributeGroupValue.Distance: return "Jiné";
                case PropertyAttributeGroupValue.Location: return "Umístění";
                case PropertyAttributeGroupValue.Object: return "Stav";
                case PropertyAttributeGroupValue.ObjectType: return "Konstrukce objektu";
                case PropertyAttributeGroupValue.Ownership: return "Vlastnictví";
                case PropertyAttributeGroupValue.Parking: return "Vybavení";
                case PropertyAttributeGroupValue.PowerSupply: return "Elektřina";
                case PropertyAttributeGroupValue.PowerSupplyGas: return "Plyn";
                case PropertyAttributeGroupValue.PowerSupplySewer: return "Odpad";
                case PropertyAttributeGroupValue.PowerSupplyWarm: return "Topení";
                case PropertyAttributeGroupValue.Restriction: return "Lokalita";
                case PropertyAttributeGroupValue.SafetyType: return "Ochrana";
                case PropertyAttributeGroupValue.Terrain: return "Příjezdová cesta";
                case PropertyAttributeGroupValue.Telecommunication: return "Telekomunikace";
                case PropertyAttributeGroupValue.ReachableByPublicTransport: return "Doprava v okolí";
                case PropertyAttributeGroupValue.WaterSupply: return "Voda";
            }

            return value.ToString();
        }

        /// <summary>
        /// Vrací IEnumurable textových popisků a číselných hodnot výčtu v KeyValue párech přeložených.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<KeyValuePair<string, int>> GetTextAndIntValuesTranslated()
        {
            return GetValues().Select(value => new KeyValuePair<string, int>(GetText(value), (int)value));
        }

        /// <summary>
        ///  Vrací IEnumurable textových popisků a číselných hodnot výčtu v KeyValue párech bez překladu.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<KeyValuePair<string, int>> GetTextAndIntValues()
        {
            return GetValues().Select(value => new KeyValuePair<string, int>(value.ToString(), (int)value));
        }
    }
}
