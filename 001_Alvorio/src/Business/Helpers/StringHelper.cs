/*
 * Text helpers for building display strings. They join parts with separators, format a person's
 * name with titles, shorten text to a length limit with a suffix or at sentence boundaries, and
 * add a scheme to web addresses. GetTruncatedWholeSentence falls back to GetTruncated when it
 * cannot cut between sentences. Null input is treated as empty text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MeltaNor.JalnoZo.vDataScraper.Business.Helpers
{
    public static class StringHelper
    {
        /// <summary>
        /// Null or empty text is skipped, and the separator goes only between parts: appending "a"
        /// and then "b" with ", " gives "a, b".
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

        public static string GetFormattedName(string beforeTitle, string firstName, string surname, string titleAfter)
        {
            string baseString = "{0} {1}";
            string valueString = string.Format(baseString, firstName, surname);
            // Trim removes the stray space left by a missing first name or surname: a null first
            // name and surname "X" give "X".
            valueString = valueString.Trim();
            if (!string.IsNullOrEmpty(beforeTitle))
            {
                // Titles wrap the name as "T X, S", where T is the title before and S the title
                // after.
                valueString = string.Format(baseString, beforeTitle, valueString);
            }
            if (!string.IsNullOrEmpty(titleAfter))
            {
                valueString = string.Format("{0}, {1}", valueString, titleAfter);
            }
            return valueString;
        }

        public static string GetTruncated(string text, int maxLength)
        {
            return GetTruncated(text, maxLength, "...");
        }

        public static string GetTruncated(string text, int maxLength, string suffix)
        {
            if (suffix == null)
            {
                suffix = string.Empty;
            }
            if (text == null)
            {
                text = string.Empty;
            }
            // Text that already fits is returned unchanged, with no suffix.
            if (text.Length <= maxLength)
            {
                return text;
            }
            int compensation = maxLength - suffix.Length;
            // If the limit is zero or less, or too small to hold the suffix, the full text is
            // returned without being shortened.
            if (maxLength <= 0 || compensation <= 0)
            {
                return text;
            }
            // Text of 10 characters with limit 8 and suffix "..." keeps its first 5 characters and
            // adds the suffix. TrimEnd can make the result shorter than the limit.
            string newText = text.Substring(0, compensation);
            newText = newText.TrimEnd();
            newText += suffix;
            return newText;
        }

        public static string GetTruncatedWholeSentence(string text, int maxLength)
        {
            if (text == null)
            {
                text = string.Empty;
            }
            if (text.Length <= maxLength)
            {
                return text;
            }

            List<string> sentenceList = new List<string>();
            // The text is split at every '.', and empty pieces are dropped, so "Aa. Bb. Cc." gives
            // "Aa", "Bb", "Cc".
            foreach (var s in text.Split('.').ToList())
            {
                if (!string.IsNullOrEmpty(s))
                {
                    sentenceList.Add(s.Trim());
                }
            }
            if (sentenceList.Count <= 1)
            {
                if (text.Length <= maxLength)
                {
                    return text;
                }
                return GetTruncated(text, maxLength);
            }

            // If even the first sentence does not fit, it is cut by characters with "..." instead.
            if (sentenceList[0].Length >= maxLength)
            {
                return GetTruncated(sentenceList[0], maxLength);
            }
            string newText = sentenceList[0];
            for (int i = 1; i < sentenceList.Count; i++)
            {
                // Each check counts the final period that is added at the end. With limit 8, "Aa.
                // Bb." (7) fits and "Aa. Bb. Cc." (11) does not, so the result is "Aa. Bb.".
                if ((newText + ". " + sentenceList[i] + ".").Length > maxLength)
                {
                    break;
                }
                newText += ". " + sentenceList[i];
            }
            return newText + ".";
        }

        public static string WwwWithHttp(string www)
        {
            if (string.IsNullOrEmpty(www))
            {
                return string.Empty;
            }
            if (!www.StartsWith("http://") && !www.StartsWith("https://"))
            {
                return "http://" + www;
            }
            return www;
        }

    }
}
