/*
 * Renders a list of parse setting items as one string.
 */
using System.Collections.Generic;
using System.Text;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.Settings;

namespace MeltaNor.JalnoZo.vDataScraper.DataScraper.Extensions
{
    public static class ParseSettingItemExtensions
    {
        /// <summary>
        /// Items whose ToString is null or empty are skipped, and the separator goes only between
        /// the rest, so "a", "" and "b" give "a# b".
        /// </summary>
        public static string ToStringExt(this List<ParseSettingItem> list, string separator = "# ")
        {
            var result = new StringBuilder();
            list.ForEach(x => result.AppendWithSeparator(x.ToString(), separator));
            return result.ToString();
        }
    }
}
