/*
 * Describes an advertiser and, through SubItems, its branches, each of which is a ClientDetail of
 * its own. Derived properties decide from the stored text whether a real logo exists and whether
 * the client looks like a franchise. ToString renders the client and every nested branch as plain
 * text.
 */
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.Extensions;

namespace MeltaNor.JalnoZo.vDataScraper.DataScraper.DataClasses
{
    public class ClientDetail
    {
        public ClientDetail()
        {
            Phones = new List<string>();
        }

        public string Address { get; set; }

        public string Email { get; set; }

        /// <summary>
        /// True only for a non-empty LogoUrl that does not contain "no-logo" in any letter case.
        /// </summary>
        public bool HasLogo
        {
            get { return !string.IsNullOrEmpty(LogoUrl) && LogoUrl.IndexOf("no-logo", System.StringComparison.InvariantCultureIgnoreCase) < 0; }
        }

        public string Info { get; set; }

        /// <summary>
        /// A client without branches is never a franchise. With branches, it counts as one when
        /// Info has a word starting with "síť", "sít" or "fran" followed by ch, š or č, or when
        /// Name matches one of a fixed set of names. Either match is enough.
        /// </summary>
        public bool IsFranchise
        {
            get
            {
                if (SubItems != null && SubItems.Count > 0)
                {
                    var res = false;
                    if (!string.IsNullOrEmpty(Info))
                    {
                        var reg = new Regex(@"((\b|^)sí[ťt])|((\b|^)fran(ch|š|č))", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.CultureInvariant);
                        res = reg.IsMatch(Info);
                    }
                    if (!string.IsNullOrEmpty(Name))
                    {
                        var reg2 = new Regex(@"((\b|^)EVROPA(\b|$))|((\b|^)České spořitelny)|((\b|^)NEXT\s+REALITY(\b|$))", RegexOptions.IgnoreCase);
                        res |= reg2.IsMatch(Name);
                    }
                   return res;
                }
                return false;
            }
        }

        public string LogoUrl { get; set; }

        public string Name { get; set; }

        public string OwnID { get; set; }

        public List<string> Phones { get; set; }

        public string SourceUrl { get; set; }

        public List<ClientDetail> SubItems { get; set; }

        public string WWW { get; set; }

        public string WWWNoProtocol { get { return Regex.Replace((WWW ?? string.Empty), @"^\s*https?://", string.Empty); } }

        /// <summary>
        /// Each non-empty part goes on its own line through AppendWithSeparator, so a missing
        /// email, site, phone or address leaves no blank line. Branches follow under a "Pobočky:"
        /// header, and each branch is rendered by this same method, so deeper nesting is rendered
        /// too.
        /// </summary>
        public override string ToString()
        {
            var result = new StringBuilder(Name);

            if (!string.IsNullOrEmpty(this.Email))
            {
                result.AppendWithSeparator(string.Format("Email: {0}", this.Email), System.Environment.NewLine);
            }
            result.AppendWithSeparator(this.WWW, System.Environment.NewLine);
            if (Phones != null)
            {
                foreach (var item in Phones)
                {
                    result.AppendWithSeparator(item, System.Environment.NewLine);
                }
            }
            var address = Address ?? string.Empty;
            result.AppendWithSeparator(address, System.Environment.NewLine);

            if (result.Length > 0)
            {
                result.AppendLine();
            }

            if (SubItems != null && SubItems.Count > 0)
            {
                result.AppendLine();
                result.AppendLine("Pobočky:");
                foreach (var subClient in this.SubItems)
                {
                    result.AppendLine(subClient.ToString());
                }
            }
            return result.ToString();
        }

    }
}
