/*
 * Defines two serializable setting records. ParseSettingItem is one extraction rule: an XPath, a
 * read method, and an optional regex and attribute names. ParseSettingPath is a path template
 * whose {0} placeholder GetPathForParsing fills from a ParamRange such as "1-3" or "a, b", giving
 * one concrete path per value.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using MeltaNor.JalnoZo.vDataScraper.DataScraper.Enums;

namespace MeltaNor.JalnoZo.vDataScraper.DataScraper.Settings
{
    /// <summary>
    /// Data container
    /// </summary>
    [System.Serializable]
    public class ParseSettingItem
    {
        public string AttributeName { get; set; }
        public ParserMethod Method { get; set; }
        public string AttrNameXPath { get; set; }
        public string RegEx { get; set; }
        public string AttrValueXPath { get; set; }
        public string XPath { get; set; }

        public override string ToString()
        {
            return string.Format("XPath: '{0}'; Attr: '{1}'; RegEx: '{2}'; Method: '{3}'; AttrName: '{4}'; AttrValue: '{5}'", this.XPath, this.AttributeName, this.RegEx, this.Method.ToString(), this.AttrNameXPath, this.AttrValueXPath);
        }
    }

    [System.Serializable]
    public class ParseSettingPath
    {
        public string NextXPath { get; set; }
        public string ParamRange { get; set; }
        public string Path { get; set; }
        public string XPath { get; set; }

        /// <summary>
        /// With no ParamRange it returns Path unchanged. Otherwise it returns one formatted Path
        /// per parameter, e.g. Path "list?page={0}" with ParamRange "1-3" gives three paths ending
        /// in 1, 2 and 3.
        /// </summary>
        public List<string> GetPathForParsing()
        {
            List<string> path = new List<string>();
            if (!string.IsNullOrEmpty(this.ParamRange))
            {
                List<string> strs = GetAllParams(ParamRange);
                foreach (string newValue in strs)
                {
                    path.Add(string.Format(Path, newValue));
                }
            }
            else
            {
                path.Add(this.Path);
            }
            return path;
        }

        private List<string> GetAllParams(string param)
        {
            List<string> strs = new List<string>();

            // The range alternative is tried first, so "2 - 4" is taken as one range match rather
            // than two lone numbers.
            Regex regex = new Regex(@"(\d+\s*-\s*\d+)|(\d+)");
            MatchCollection matches = regex.Matches(param);
            foreach (object match in matches)
            {
                string[] rangeSplit = match.ToString().Split('-');
                // A range expands to every integer between its ends, inclusive. Spaces around the
                // numbers are accepted by int.Parse. If the lower bound exceeds the upper, nothing
                // is added.
                if (rangeSplit.Length == 2 && !string.IsNullOrEmpty(rangeSplit[1]))
                {
                    //check if is int
                    var first = -1;
                    var second = -1;
                    if (int.TryParse(rangeSplit[0], out first) && int.TryParse(rangeSplit[1], out second))
                    {
                        for (var i = int.Parse(rangeSplit[0]); i <= int.Parse(rangeSplit[1]); i++)
                        { strs.Add(i.ToString()); }
                    }
                }
                else
                {
                    strs.Add(match.ToString());
                }
            }

            // Fewer than two values means the text held no range or number list, so it is split on
            // commas instead. For example, "rent, sale" gives "rent" and "sale", and a lone "5"
            // also lands here and yields "5".
            if (strs.Count < 2) //Split by comma
            {
                strs.Clear();
                strs.AddRange(param.Split(',').Select(x => x.Trim()));
            }

            return strs;
        }
    }
}
