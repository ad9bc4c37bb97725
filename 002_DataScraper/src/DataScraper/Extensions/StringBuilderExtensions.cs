/*
 * Appends text to a StringBuilder, putting a separator in front only when needed.
 */
using System.Text;

namespace MeltaNor.JalnoZo.vDataScraper.DataScraper.Extensions
{
    public static class StringBuilderExtensions
    {
        /// <summary>
        /// Null or empty text is ignored outright, separator included. The separator is added only
        /// when the builder already has content, so the first piece never starts with it.
        /// </summary>
        public static void AppendWithSeparator(this StringBuilder stringBuilder, string appendedText, string beforeSeparator)
        {
            if (!string.IsNullOrEmpty(appendedText))
            {
                if (stringBuilder.Length > 0)
                {
                    stringBuilder.Append(beforeSeparator);
                }
                stringBuilder.Append(appendedText);
            }
        }
    }
}
