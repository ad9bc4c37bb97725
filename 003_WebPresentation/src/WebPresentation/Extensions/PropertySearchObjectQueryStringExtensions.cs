/*
 * Converts a realty search object to and from a compact query string by rewriting its JSON form
 * with character substitutions. ToQueryString on the object turns the serialized JSON into
 * key=value pairs joined by "&". The string overload of ToPropertySearchObject reverses those
 * substitutions and deserializes the result. The NameValueCollection overloads first encode the
 * collection as a query string and then hand it to the string parser.
 */
namespace MeltaNor.JalnoZo.vDataScraper.WebPresentation.Extensions
{
    using System;
    using System.Collections.Specialized;
    using System.Text;
    using System.Web;
    using System.Text.RegularExpressions;

    using MeltaNor.JalnoZo.vDataScraper.Business;
    using MeltaNor.JalnoZo.vDataScraper.WebPresentation.Helpers;
    using NLog;

    /// <summary>
    /// Property search object a query string extension methods.
    /// </summary>
    public static class PropertySearchObjectQueryStringExtensions
    {
        /// <summary>
        /// Convert NameValueCollection to PropertySearchObject object.
        /// </summary>
        /// <param name="dictionary">Object name value dictionary.</param>
        /// <returns>PropertySearchObject result.</returns>
        public static RealtySearchObject ToPropertySearchObject(this NameValueCollection dictionary)
        {
            if (dictionary == null)
            {
                throw new ArgumentNullException("dictionary");
            }

            // ToQueryString builds URL-encoded pairs, and the string overload decodes them again.
            string queryString = dictionary.ToQueryString();
            return queryString.ToPropertySearchObject();
        }

        /// <summary>
        /// Convert string to PropertySearchObject object.
        /// </summary>
        /// <param name="queryString">Url query string.</param>
        /// <returns>PropertySearchObject result.</returns>
        public static RealtySearchObject ToPropertySearchObject(this string queryString)
        {
            if (string.IsNullOrEmpty(queryString))
            {
                // Empty or null input returns a default search object, not null.
                return new RealtySearchObject();
            }

            string stringSearchObject = HttpUtility.UrlDecode(queryString);

            int code = stringSearchObject.IndexOf("&code");
            // Everything from "&code" onward is cut, but only when the marker is not at the very
            // start.
            if (code > 0)
            {
                stringSearchObject = stringSearchObject.Remove(code);
            }

            // The substitutions rebuild JSON. For example, "type=1&name='abc'" becomes
            // {"type":1,"name":"abc"}. Any "?" anywhere is removed.
            StringBuilder builder = new StringBuilder("{\"" + stringSearchObject + "}");

            builder.Replace("?", string.Empty);
            builder.Replace("=", "\":");
            builder.Replace("&", ",\"");
            builder.Replace("'", "\"");

            string json = builder.ToString();
            RealtySearchObject value = new RealtySearchObject();

            try
            {
                // A deserialization failure is logged at Trace level, and the default object is
                // returned instead.
                value = JSONHelper.Deserialize<RealtySearchObject>(json, true);
            }
            catch (Exception ex)
            {
                Logger logger = LogManager.GetCurrentClassLogger();
                logger.LogException(LogLevel.Trace, string.Format("Nepodařilo se stringu vytvořit PropertySearchObject ({0})", json), ex);
            }

            return value;
        }

        /// <summary>
        /// Convert PropertySearchObject to string.
        /// </summary>
        /// <param name="data">Property search object instance.</param>
        /// <returns>Query string result.</returns>
        public static string ToQueryString(this RealtySearchObject data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            string queryString = JSONHelper.Serialize<RealtySearchObject>(data);

            const string pattern = @"\[[^\]]+\]";
            Regex regex = new Regex(pattern);
            // Inside JSON arrays, double quotes become single quotes first. So ["a","b"] becomes
            // ['a','b'], and its separators escape the ," to & rule below.
            queryString = regex.Replace(queryString, match => match.Value.Replace("\"", "'"));

            StringBuilder builder = new StringBuilder(queryString);

            builder.Replace(",\"", "&");
            builder.Replace("{\"", string.Empty);
            builder.Replace("}", string.Empty);
            // The order matters: ": must become = before the remaining quotes turn into ". For
            // example, {"Type":1,"Name":"abc"} ends as type=1&name='abc' after lowercasing.
            builder.Replace("\":", "=");
            builder.Replace("\"", "'");

            return builder.ToString().ToLower();
        }

        /// <summary>
        /// Converts NameValueCollection to string.
        /// </summary>
        /// <param name="dictionary">Properties in NameValueCollection.</param>
        /// <returns>Properties from NameValueCollection in string.</returns>
        public static string ToQueryString(this NameValueCollection dictionary)
        {
            // ParseQueryString on an empty string returns a collection whose ToString URL-encodes
            // and joins the pairs. A null input gives an empty string.
            NameValueCollection col = HttpUtility.ParseQueryString(string.Empty);

            if (dictionary != null)
            {
                col.Add(dictionary);
            }

            return col.ToString();
        }
    }
}
