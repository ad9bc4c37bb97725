using System;
using System.Collections.Generic;
using System.Linq;

namespace MeltaNor.JalnoZo.vDataScraper.WebPresentation.Source.DataSources
{
    /// <summary>
    /// Vratí datasource k exumu. Dědit a napsat do konstruktoru T.
    /// </summary>
    /// <typeparam name="T">Výčtový typ (enum).</typeparam>
    public abstract class AbstractEnumSource<T>
    {
        /// <summary>
        /// Vrátí textový popisek k danému výčtu
        /// </summary>
        /// <param name="value">Hodnota výčtu.</param>
        /// <returns>Není-li implementováno, vrací název konstanty výčtu.</returns>
        public virtual string GetText(T value)
        {
            // T has no enum constraint, so this is checked at runtime; any call with a non-enum T
            // throws.
            if (!typeof(T).IsEnum) throw new ArgumentException("T musí být enum.");
            return Enum.GetName(typeof(T), value);
        }

        /// <summary>
        /// Vrátí textový popisek výčtu a hodnotu výčtu v KeyValue párech.
        /// </summary>
        /// <returns>IEnumerable všech KeyValue v tomto výčtu.</returns>
        public IEnumerable<KeyValuePair<string, T>> GetTextValues()
        {
            // Evaluated lazily, so GetText runs once per value on each enumeration, and overrides
            // of GetText apply.
            return GetValues().Select(value => new KeyValuePair<string, T>(GetText(value), value));
        }

        /// <summary>
        /// Vrátí všechny možné hodnoty výčtu
        /// </summary>
        /// <returns>Všechny hodnoty as IEnumerable</returns>
        public virtual IEnumerable<T> GetValues()
        {
            if (!typeof(T).IsEnum) throw new ArgumentException("T musí být enum.");
            // Values come in the order Enum.GetValues returns them, sorted by underlying value.
            // Aliased values appear once per name.
            return Enum.GetValues(typeof(T)).Cast<T>();
        }
    }
}
