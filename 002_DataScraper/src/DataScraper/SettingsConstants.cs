/*
 * Static helpers for settings: lookups in string dictionaries, regex extraction, and
 * round-tripping objects through XML. Failures are swallowed. The deserializers return a new
 * default instance of T and the serializers return an empty string, so a caller sees a failure as
 * an empty result. The XmlSerializer pair handles the plain settings classes, while the
 * DataContractSerializer pair covers types such as dictionaries that XmlSerializer cannot write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;

namespace MeltaNor.JalnoZo.vDataScraper.DataScraper
{
    public class SettingsConstants
    {
        #region basic

        /// <summary>
        /// Return value for selected key from Dictionary
        /// </summary>
        /// <param name="key"></param>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        public static string GetDicValue(string key, Dictionary<string, string> dictionary)
        {
            try
            {
                // The lookup key is lower-cased, stripped of colons and trimmed, so stored keys
                // must already be in that form; for example " Price: " finds "price". A missing
                // key returns an empty string, but a null key or dictionary still throws.
                return dictionary[key.ToLowerInvariant().Replace(":", string.Empty).Trim()];
            }
            catch(KeyNotFoundException)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Return keys from Dictionary, optionally only those with the looked value (Key length descending order)
        /// </summary>
        /// <param name="dictionary"></param>
        /// <param name="lookedValue"></param>
        /// <returns></returns>
        public static List<string> GetDicKeysForLooked(Dictionary<string, string> dictionary, string lookedValue = "")
        {
            // Keys come longest first, so when they are tried in order, "living area" is met
            // before "area". With no lookedValue, all keys are returned.
            if (string.IsNullOrEmpty(lookedValue))
            { return dictionary.Select(x => x.Key).OrderByDescending(x => x.Length).ToList(); }
            else
            { return dictionary.Where(x => x.Value == lookedValue).Select(x => x.Key).OrderByDescending(x => x.Length).ToList(); }
        }

        /// <summary>
        /// Deserialize
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="content"></param>
        /// <returns></returns>
        public static T DeSerialize<T>(string content)
        {
            try
            {
                // Call the Deserialize method to restore the object's state.
                using (StringReader stringReader = new StringReader(content))
                using (XmlReader xmlReader = XmlReader.Create(stringReader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(T));
                    return (T)serializer.Deserialize(xmlReader);
                }
            }
            catch(Exception)
            {
                // Any failure, including malformed XML, yields a new T from its parameterless
                // constructor; a T without one makes this fallback throw.
                return System.Activator.CreateInstance<T>();
            }
        }

        /// <summary>
        /// Deserialize Dictionary
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="content"></param>
        /// <returns></returns>
        public static T DeserializeDictionary<T>(string content)
        {
            try
            {
                using (Stream stream = new MemoryStream())
                {
                    // The text is encoded as UTF-8 and the stream is rewound to position 0;
                    // without the rewind, ReadObject would start at the end and fail.
                    byte[] data = System.Text.Encoding.UTF8.GetBytes(content);
                    stream.Write(data, 0, data.Length);
                    stream.Position = 0;
                    var serializer = new DataContractSerializer(typeof (T));

                    return (T) serializer.ReadObject(stream);
                }
            }
            catch
            {
                // Any read failure yields a new T from its parameterless constructor, as in
                // DeSerialize.
                return System.Activator.CreateInstance<T>();
            }
        }

        /// <summary>
        /// Extract all regex matches
        /// </summary>
        /// <param name="value"></param>
        /// <param name="regex"></param>
        /// <returns></returns>
        public static List<string> GetListByRegex(string value, string regex)
        {
            List<string> list = new List<string>();
            // A null input is treated as empty. Each match is trimmed, and a pattern that can
            // match nothing adds empty strings.
            MatchCollection matches = Regex.Matches((value ?? string.Empty).Trim(), regex);
            foreach (Match match in matches)
            {
                if (match.Success)
                {
                    list.Add(match.Value.Trim());
                }
            }
            return list;
        }

        /// <summary>
        /// Get property name
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertyLambda"></param>
        /// <returns></returns>
        public static string GetPropertyName<T>(Expression<Func<T>> propertyLambda)
        {
            // Only a member-access body is accepted, e.g. () => settings.NameXPath gives
            // "NameXPath"; a method call or constant body throws ArgumentException.
            var me = propertyLambda.Body as MemberExpression;

            if (me == null)
            {
                throw new ArgumentException("You must pass a lambda of the form: '() => Class.Property' or '() => object.Property'");
            }

            return me.Member.Name;
        }

        /// <summary>
        /// Extract leading number from the first regex match
        /// </summary>
        /// <param name="value"></param>
        /// <param name="regex"></param>
        /// <returns></returns>
        public static string GetStringByRegex(string value, string regex)
        {
            string result = string.Empty;
            Match m = Regex.Match((value ?? string.Empty).Trim(), regex);
            if (m.Success)
            {
                // Only the leading digits of the first match are kept. For example, value "ID
                // 123abc" with pattern "\d+\w*" matches "123abc" and returns "123". A match that
                // does not start with a digit gives an empty string.
                Match m2 = Regex.Match(m.Value.Trim(), @"^\d+");
                if (m2.Success)
                {
                    result = m2.Value.Trim();
                }
            }
            return result;
        }

        /// <summary>
        /// Serialize
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="objectToSerialize"></param>
        /// <returns></returns>
        public static string Serialize<T>(T objectToSerialize)
        {
            try
            {
                using (StringWriter stringWriter = new StringWriter())
                {
                    // Writing into a StringWriter makes the XML declaration state utf-16, the
                    // writer's encoding.
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                    xmlSerializer.Serialize(stringWriter, objectToSerialize);
                    return stringWriter.ToString();
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Serialize Dictionary
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="objectToSerialize"></param>
        /// <returns></returns>
        public static string SerializeDictionary<T>(T objectToSerialize)
        {

            try
            {
                using (var stream = new MemoryStream())
                {
                    using (var reader = new StreamReader(stream))
                    {
                        var serializer = new DataContractSerializer(typeof(T));
                        serializer.WriteObject(stream, objectToSerialize);
                        // WriteObject leaves the position at the end, so the stream is rewound;
                        // the reader, though created before writing, then reads the whole XML.
                        stream.Position = 0;

                        return reader.ReadToEnd();
                    }
                }
            }
            catch
            {
                return string.Empty;
            }
        }

        #endregion
    }
}
