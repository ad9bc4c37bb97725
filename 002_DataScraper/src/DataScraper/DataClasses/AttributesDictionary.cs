/*
 * A string-keyed set of attribute pairs with a merge that keeps the entries already present.
 */
using System.Collections.Generic;

namespace MeltaNor.JalnoZo.vDataScraper.DataScraper.DataClasses
{
    public class AttributesDictionary : Dictionary<string, string>
    {
        /// <summary>
        /// Add throws on a duplicate key and the empty catch drops that pair, so the first value
        /// for a key wins; any other failed Add is skipped the same way.
        /// </summary>
        public void AddRange(AttributesDictionary dics)
        {
            foreach (var item in dics)
            {
                try
                {
                    this.Add(item.Key, item.Value);
                }
                catch { }
            }
        }
    }
}
