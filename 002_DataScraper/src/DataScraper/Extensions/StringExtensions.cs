/*
 * Text helpers for scraped values: an email check, ParseValue, phone cleanup and GetAddress.
 * ParseValue picks a branch from the target type, pulls the numeric part out of free text with
 * regular expressions, and on any exception stores an Errors entry through FacadeSecured and
 * returns the supplied default. GetAddress splits an address line into street, house number, zip
 * code, municipality and part, and joins the digit and word runs it finds with SerailizeMatches.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using MeltaNor.JalnoZo.vDataScraper.Business;
using MeltaNor.JalnoZo.vDataScraper.Business.Entities;
using MeltaNor.JalnoZo.vDataScraper.Business.Enums;

namespace MeltaNor.JalnoZo.vDataScraper.DataScraper.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Accepts a dot-separated or quoted local part, then either a bracketed four-number
        /// literal or dotted labels ending in at least two letters. A null address makes IsMatch
        /// throw ArgumentNullException.
        /// </summary>
        public static bool IsEmail(this string emailAddress)
        {
            const string strRegex = @"^(([^<>()[\]\\.,;:\s@\""]+"
                                    + @"(\.[^<>()[\]\\.,;:\s@\""]+)*)|(\"".+\""))@"
                                    + @"((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\])|"
                                    + @"(([a-zA-Z\-0-9]+\.)+[a-zA-Z]{2,}))$";

            var regexEmail = new Regex(strRegex);
            return regexEmail.IsMatch(emailAddress);
        }

        /// <summary>
        /// Null or empty input returns defaultValue without logging. The double and decimal
        /// branches return directly. Int, bool, an unmatched EnergyLabel and any other type fall
        /// through to Convert.ChangeType at the end.
        /// </summary>
        public static T ParseValue<T>(this string value, string format = null, T defaultValue = default(T), string propertyName = "")
        {
            if (!string.IsNullOrEmpty(value))
            {
                try
                {
                    if (typeof(double?).IsAssignableFrom(typeof(T)))
                    {
                        if (value.Contains("°") && value.Contains("'")) // převod ze souřadnic na double
                        {
                            // Degrees come before °, minutes sit between ° and the apostrophe, and
                            // seconds come after it; seconds are read with the invariant culture.
                            // "50°5'30" gives 50 + 5/60 + 30/3600 = 50.0916…, and the result is
                            // written back as text for the extraction below.
                            var minutesSplit = value.Split('\'');
                            var degreesSplit = minutesSplit[0].Split('°');
                            var degrees = degreesSplit[0];
                            var minutes = degreesSplit[1];
                            var seconds = minutesSplit[1];
                            value = (double.Parse(degrees) + (double.Parse(minutes) / 60d + double.Parse(seconds, CultureInfo.InvariantCulture) / 3600d)).ToString();
                        }

                        // Takes the first element GetListByRegex returns for digits joined by
                        // single spaces, commas or dots. The spaces are dropped and a comma is
                        // read as the decimal point, so "1 234,5" becomes 1234.5.
                        value = SettingsConstants.GetListByRegex(value, @"(\d([ ]|\,|\.)?)+")[0].Replace(" ", string.Empty);
                        return (T)(object)double.Parse(value.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture);
                    }
                    else if (typeof(int?).IsAssignableFrom(typeof(T)))
                    {
                        // Same extraction without commas or dots, so "3 500" becomes "3500", while
                        // the first match in "2,5" is only "2".
                        value = SettingsConstants.GetListByRegex(value, @"(\d[ ]?)+")[0].Replace(" ", string.Empty);
                    }
                    else if (typeof(decimal?).IsAssignableFrom(typeof(T)))
                    {
                        value = SettingsConstants.GetListByRegex(value, @"(\d([ ]|\,|\.)?)+")[0].Replace(" ", string.Empty);
                        return (T)(object)decimal.Parse(value.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture);
                    }
                    else if (typeof(bool?).IsAssignableFrom(typeof(T)) || typeof(bool).IsAssignableFrom(typeof(T)))
                    {
                        // Lower-cases the text and rewrites "ano" to "true" and "ne" to "false" as
                        // substrings, so the final conversion sees bool text.
                        value = value.ToLowerInvariant().Replace("ano", "true").Replace("ne", "false");
                    }
                    else if (typeof(EnergyLabel?).IsAssignableFrom(typeof(T)) || typeof(EnergyLabel).IsAssignableFrom(typeof(T)))
                    {
                        // Returns the first member, in the order Enum.GetValues gives, whose name
                        // occurs in the text. With no hit the generic conversion below is tried.
                        foreach (var ele in Enum.GetValues(typeof(EnergyLabel)))
                        {
                            if (value.Contains(ele.ToString()))
                            {
                                return (T)ele;
                            }
                        }
                    }
                    else if (typeof(DateTime?).IsAssignableFrom(typeof(T)))
                    {
                        // The words "dnes" and "včera" give the current local time and the same
                        // time one day earlier.
                        switch (value.ToLowerInvariant())
                        {
                            case "dnes":
                                return (T)System.Convert.ChangeType(DateTime.Now, typeof(DateTime));
                            case "včera":
                                return (T)System.Convert.ChangeType(DateTime.Now.AddDays(-1), typeof(DateTime));
                        }
                        var val = default(DateTime);

                        // Tries the Czech culture first and retries with the invariant culture
                        // only on FormatException. A second failure reaches the outer catch and is
                        // logged.
                        try
                        {
                            if (string.IsNullOrEmpty(format))
                            {
                                val = DateTime.Parse(value, new CultureInfo("cs-CZ"));
                            }
                            else
                            {
                                val = DateTime.ParseExact(value, format, new CultureInfo("cs-CZ"));
                            }
                        }
                        catch (FormatException)
                        {
                            if (string.IsNullOrEmpty(format))
                            {
                                val = DateTime.Parse(value, CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                val = DateTime.ParseExact(value, format, CultureInfo.InvariantCulture);
                            }
                        }

                        // A parse that yields DateTime's default value returns default(T), not
                        // defaultValue.
                        if (val != default(DateTime))
                        {
                            return (T)System.Convert.ChangeType(val, typeof(DateTime));
                        }

                        return default(T);
                    }
                    else if (typeof(string).IsAssignableFrom(typeof(T))) // ponechat na konci
                    {
                        return (T)System.Convert.ChangeType(value.Trim(), typeof(string));
                    }
                    // Convert.ChangeType cannot target Nullable<>, so a nullable T is converted to
                    // its underlying type, and the boxed result still unboxes into T.
                    var t = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                    return (T)System.Convert.ChangeType(value, t);
                }
                catch (Exception ex)
                {
                    // The message records the value, the target type, the optional attribute name,
                    // and the exception and inner-exception details with stack traces. It is added
                    // under ErrorTypeEnum.Extensions with server id 0 and saved at once, and then
                    // defaultValue is returned.
                    using (var facade = new FacadeSecured())
                    {
                        var message = string.Format("{0}{1}{2}"
                        , string.Format("Nepodařilo se zparsovat hodnotu {3}\"{0}\" typu {1} na typ {2}."
                                        , value, value.GetType(), typeof(T), string.IsNullOrEmpty(propertyName) ? string.Empty : string.Format("atributu {0};=", propertyName)),
                                        ex != null ? "; " + ex.Message + " Source:(" + ex.Source + ") Target:(" + ex.TargetSite + ")"
                                        + "---------StackTrace>" + ex.StackTrace + "<---------/StackTrace" : string.Empty,
                                        ex != null && ex.InnerException != null && !string.IsNullOrEmpty(ex.InnerException.Message) ? ";- " + ex.InnerException.Message + " Source:(" + ex.InnerException.Source + ") Target:(" + ex.InnerException.TargetSite + ")"
                                        + "---------StackTrace>" + ex.InnerException.StackTrace + "<---------/StackTrace" : string.Empty);

                        facade.Context.ErrorsSet.Add(new Errors()
                        {
                            Category = (int?)ErrorTypeEnum.Extensions,
                            CreateDate = DateTime.Now,
                            SourceServerId = 0,
                            SourceUrl = "extension",
                            Value = message,
                        });

                        facade.Context.SaveChanges();
                    }
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Removes every space and every "+420" wherever they appear, then trims, so "+420 12 34"
        /// gives "1234".
        /// </summary>
        public static string PrepareStringToParsePhone(this string phone)
        {
            return phone.Replace(" ", string.Empty).Replace("+420", string.Empty).Trim();
        }

        /// <summary>
        /// Returns null for null or empty input. Text before the first comma is the street and text
        /// after it the municipality; a line without commas is all municipality, and pieces after a
        /// second comma are ignored. "Street 12/5, 123 45 Town - Part" gives street "Street", house
        /// number "12 / 5", zip "12345", municipality "Town" and part "Part".
        /// </summary>
        public static Address GetAddress(this string address)
        {
            Address result = null;
            if (!string.IsNullOrEmpty(address))
            {
                result = new Address();
                var addressParts = address.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                var street = addressParts != null && addressParts.Length > 1 ? addressParts[0] : string.Empty;
                var muni = addressParts != null && addressParts.Length > 0 ? (addressParts.Length > 1 ? addressParts[1] : addressParts[0]) : string.Empty;

                if (!string.IsNullOrEmpty(street))
                {
                    // The pattern can match an empty string at the end, so it always succeeds.
                    // With no trailing number the value is empty, no house number is set and the
                    // street stays as it was.
                    var streetNumberMatch = Regex.Match(street, @"\s*(\d\s*)*/?(\d\s*)*\s*$", RegexOptions.IgnoreCase);
                    if (streetNumberMatch.Success)
                    {
                        var houseNumberParts = streetNumberMatch.Value.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                        if (houseNumberParts != null && houseNumberParts.Length > 0)
                        {
                            if (houseNumberParts.Length > 1)
                            {
                                result.UirStreetHouseNumber = MatchCollectionExtensions.SerailizeMatches(Regex.Matches(houseNumberParts[0], @"\w+", RegexOptions.IgnoreCase));
                                result.UirStreetHouseNumber += " / " + MatchCollectionExtensions.SerailizeMatches(Regex.Matches(houseNumberParts[1], @"\w+", RegexOptions.IgnoreCase));
                            }
                            else
                            {
                                result.UirStreetHouseNumber = MatchCollectionExtensions.SerailizeMatches(Regex.Matches(houseNumberParts[0], @"\w+", RegexOptions.IgnoreCase));
                            }
                        }
                        street = street.Substring(0, street.Length - streetNumberMatch.Value.Length);
                    }
                    result.UirStreetName = Regex.Replace(street, @"^\W+|\W+$", string.Empty);
                }
                if (!string.IsNullOrEmpty(muni))
                {
                    // Takes a leading three-plus-two digit zip with optional spaces. The
                    // zero-length \d* matches add nothing, so " 123 45 " becomes "12345", and the
                    // zip is then cut off the municipality text.
                    var zipcodeMatch = Regex.Match(muni, @"^\s*\d{3,3}\s*\d{2,2}\s*", RegexOptions.IgnoreCase);
                    if (zipcodeMatch.Success)
                    {
                        result.UirZipCode = MatchCollectionExtensions.SerailizeMatches(Regex.Matches(zipcodeMatch.Value, @"\d*"));
                        muni = muni.Substring(zipcodeMatch.Length);
                    }
                    // Splits on the first hyphen only, so "Town - Part - Rest" gives municipality
                    // "Town" and part "Part - Rest", each with non-word characters trimmed from
                    // both ends.
                    var municipalityParts = muni.Split(new[] { '-' }, 2, StringSplitOptions.RemoveEmptyEntries);
                    if (municipalityParts != null && municipalityParts.Length > 0)
                    {
                        result.UirMunicipalityName = Regex.Replace(municipalityParts[0], @"^\W+|\W+$", string.Empty);
                        if (municipalityParts.Length > 1)
                        {
                            result.UirPartName = Regex.Replace(municipalityParts[1], @"^\W+|\W+$", string.Empty);
                        }
                    }
                }
            }
            return result;
        }
    }
}
