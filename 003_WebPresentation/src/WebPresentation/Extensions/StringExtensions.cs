namespace MeltaNor.JalnoZo.vDataScraper.WebPresentation.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using MeltaNor.JalnoZo.vDataScraper.Business.Helpers;

    /// <summary>
    /// String extension methods.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Formats the telephone.
        /// </summary>
        /// <param name="contact">The contact.</param>
        /// <returns>Formated telephone.</returns>
        public static string FormatTelephone(this string contact)
        {
            // Passing true drops the matched +420/00420 prefix from the formatted number.
            string telephone, formatedTelephone;
            return FormatTelephone(contact, out telephone, out formatedTelephone, true);
        }

        /// <summary>
        /// Formats the telephone.
        /// </summary>
        /// <param name="contact">The contact.</param>
        /// <param name="telephone">The telephone.</param>
        /// <param name="formatedTelephone">The formated telephone.</param>
        /// <param name="is420Removed">if set to <c>true</c> [is420 removed].</param>
        /// <returns>Formated telephone.</returns>
        public static string FormatTelephone(this string contact, out string telephone, out string formatedTelephone, bool is420Removed = true)
        {
            // Both out values stay null when the input is null or empty or has no nine-digit run;
            // the input is then returned as it was.
            telephone = null;
            formatedTelephone = null;
            string retVal = contact;

            if (!string.IsNullOrEmpty(contact))
            {
                // An optional "00" or "+" followed by 42 and one more digit, then three groups of
                // three digits with optional whitespace before any digit. Example: "+420 123 456
                // 789" gives zero "+420", one " 123", two " 456", three " 789". Fewer than nine
                // digits never match, and only the first match is used.
                var pattern = @"(?<zero>(00|\+)42\s*\d)?(?<one>(\s*\d){3})(?<two>(\s*\d){3})(?<three>(\s*\d){3})";

                Regex numbersRegex = new Regex(pattern);
                Match numbersMatch = numbersRegex.Match(contact);

                if (numbersMatch.Success)
                {
                    // The match can begin with the whitespace before the first digit, so it is
                    // trimmed to keep the surrounding spacing when it is replaced below.
                    telephone = numbersMatch.Value.Trim();
                    string tel = Regex.Replace(numbersMatch.Value, @"\s", string.Empty);

                    var format = is420Removed ? "${one}\u00A0${two}\u00A0${three}" : "${zero}\u00A0${one}\u00A0${two}\u00A0${three}";
                    // Without a prefix and with is420Removed false, the result starts with a
                    // non-breaking space, which Trim removes.
                    formatedTelephone = numbersRegex.Replace(tel, format).Trim();

                    // This replaces every occurrence of the matched text in the contact, not only
                    // the first.
                    retVal = contact.Replace(telephone, formatedTelephone);
                    retVal = Regex.Replace(retVal, @"^\s+|\s+$", string.Empty);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Gets the truncated.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="maxLength">Maximum length of the.</param>
        /// <returns>Allowed length string.</returns>
        public static string GetTruncated(this string text, int maxLength)
        {
            return text.GetTruncated(maxLength, "...");
        }

        /// <summary>
        /// Gets the truncated.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="maxLength">Maximum length of the.</param>
        /// <param name="suffix">The suffix.</param>
        /// <returns>Allowed length string.</returns>
        public static string GetTruncated(this string text, int maxLength, string suffix)
        {
            return StringHelper.GetTruncated(text, maxLength, suffix);
        }

        /// <summary>
        /// Gets the truncated whole sentence.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="maxLength">Maximum length of the.</param>
        /// <returns>Allowed length string.</returns>
        public static string GetTruncatedWholeSentence(this string text, int maxLength)
        {
            return StringHelper.GetTruncatedWholeSentence(text, maxLength);
        }

        /// <summary>
        /// Removes diacritics from a string.
        /// </summary>
        /// <param name="diacriticString">The diacritic string.</param>
        /// <returns>String without diacritic characters.</returns>
        public static string RemoveDiacritics(this string diacriticString)
        {
            // Null input returns an empty string, not null.
            if (string.IsNullOrEmpty(diacriticString))
            {
                return string.Empty;
            }

            // FormD splits an accented letter into its base letter and a combining mark. Example:
            // "č" becomes "c" plus a caron, and the loop below drops the caron.
            string normalizedString = diacriticString.Normalize(NormalizationForm.FormD);

            StringBuilder stringBuilder = new StringBuilder();

            for (int i = 0; i < normalizedString.Length; i++)
            {
                if (System.Globalization.CharUnicodeInfo.GetUnicodeCategory(normalizedString[i]) != System.Globalization.UnicodeCategory.NonSpacingMark)
                {
                    stringBuilder.Append(normalizedString[i]);
                }
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Removes the diacritics and white spaces utf-8.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="maxCharacters">The max characters.</param>
        /// <returns>String without diacritic characters and white spaces.</returns>
        public static string RemoveDiacriticsAndWhiteSpaces(this string fileName, int maxCharacters)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return string.Empty;
            }

            // Trimming comes first so outer spaces do not turn into leading or trailing hyphens.
            fileName = fileName.Trim();

            var charReplacements = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>(" ", "-"),
                new KeyValuePair<string, string>("\u00A0", "-"),
                new KeyValuePair<string, string>(".", string.Empty),
                new KeyValuePair<string, string>("%", string.Empty),
                new KeyValuePair<string, string>(",", string.Empty),
                new KeyValuePair<string, string>("/", string.Empty),
                new KeyValuePair<string, string>(":", string.Empty),
                new KeyValuePair<string, string>(";", string.Empty),
                new KeyValuePair<string, string>("*", string.Empty),
                new KeyValuePair<string, string>("+", string.Empty),
                new KeyValuePair<string, string>("&", string.Empty),
                new KeyValuePair<string, string>("\"", string.Empty),
                new KeyValuePair<string, string>("|", string.Empty),
                new KeyValuePair<string, string>("!", string.Empty),
                new KeyValuePair<string, string>("?", string.Empty),
                new KeyValuePair<string, string>("<", string.Empty),
                new KeyValuePair<string, string>(">", string.Empty)
            };

            foreach (var replace in charReplacements)
            {
                fileName = fileName.Replace(replace.Key, replace.Value);
            }

            fileName = RemoveDiacritics(fileName);

            // This collapses hyphen runs left by the replacements. Example: "a - b" becomes
            // "a---b", then "a-b". "a . b" becomes "a--b", then "a-b".
            Regex regex = new Regex("-{2,}");
            fileName = regex.Replace(fileName, "-");

            // Truncation runs last with an empty suffix, so the limit applies to the final text
            // and no "..." is appended.
            fileName = fileName.GetTruncated(maxCharacters, string.Empty);

            return fileName;
        }

        /// <summary>
        /// Removes the diacritics and white spaces utf-8 for 100 characters.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>String without diacritic characters and white spaces.</returns>
        public static string RemoveDiacriticsAndWhiteSpaces(this string fileName)
        {
            return RemoveDiacriticsAndWhiteSpaces(fileName, 100);
        }

        /// <summary>
        /// Converts to formatted number.
        /// </summary>
        /// <param name="stringNumber">The string number.</param>
        /// <returns>Formatted number string</returns>
        public static string ToFormattedNumber(this string stringNumber)
        {
            if (string.IsNullOrEmpty(stringNumber))
            {
                return string.Empty;
            }

            // Odstraníme mezery
            stringNumber = Regex.Replace(stringNumber, @"\s", string.Empty);

            Int32 number = -1;
            // Text that is not a whole number in int range gives an empty string, not the input.
            if (Int32.TryParse(stringNumber, out number))
            {
                return number.ToFormattedNumber();
            }

            return string.Empty;
        }

        /// <summary>
        /// Converts to formatted number, thousands grouped with spaces.
        /// </summary>
        /// <param name="number">The number.</param>
        /// <returns>Formatted number string</returns>
        public static string ToFormattedNumber(this int number)
        {
            // Digits are grouped in threes with a plain space. Examples: 1234567 gives "1 234
            // 567", 0 gives "0", -1234 gives "-1 234".
            return number.ToString("#,0", new System.Globalization.NumberFormatInfo { NumberGroupSeparator = " " });
        }
    }
}
