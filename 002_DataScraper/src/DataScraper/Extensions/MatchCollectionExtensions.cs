/*
 * Joins the text of regular-expression matches into one string.
 */
using System.Text;
using System.Text.RegularExpressions;

namespace MeltaNor.JalnoZo.vDataScraper.DataScraper.Extensions
{
    public static class MatchCollectionExtensions
    {
        public static string SerailizeMatches(this MatchCollection matchCollection)
        {
            return SerailizeMatches(matchCollection, string.Empty);
        }

        /// <summary>
        /// Puts the separator only between values, so "a" and "b" with ", " give "a, b", and an
        /// empty collection gives an empty string. With the empty separator, zero-length matches
        /// add nothing; GetAddress relies on this when it joins the digits found by \d*.
        /// </summary>
        public static string SerailizeMatches(this MatchCollection matchCollection, string separator)
        {
            var result = new StringBuilder();

            if (matchCollection.Count > 0)
                foreach (Match match in matchCollection)
                {
                    if (result.Length > 0)
                        result.Append(separator);
                    result.Append(match.Value);
                }

            return result.ToString();
        }
    }
}
