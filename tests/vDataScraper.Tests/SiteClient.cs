/*
 * Drives the test site over HTTP the way a browser would. Get and PostBack build a request, Send
 * performs it with one shared cookie jar, and the response replaces Url, Status and Page. Text,
 * Texts, NameOf, NameAt and PostBackTarget then query that Page. PostBack rebuilds the form body
 * from the current Page, so a page must be loaded before it is called. SignIn chains a Get of the
 * login page with a button PostBack, and the cookies it receives carry into later calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using HtmlAgilityPack;

namespace vDataScraper.Tests
{
    /// <summary>
    /// A browser for the site that run.sh starts for the tests (VDS_SITE): keeps cookies, follows redirects and posts
    /// the last page's form back with its hidden fields (__VIEWSTATE, __EVENTVALIDATION, ...) as a browser does.
    /// </summary>
    public class SiteClient
    {
        /// <summary>
        /// Shared by every request this instance sends, so cookies set by one response go out with
        /// the next request.
        /// </summary>
        private readonly CookieContainer cookies = new CookieContainer();

        public static string Site
        {
            // Falls back to the local address when the VDS_SITE variable is unset.
            get { return Environment.GetEnvironmentVariable("VDS_SITE") ?? "http://127.0.0.1:8081"; }
        }

        public Uri Url { get; private set; }

        public HtmlDocument Page { get; private set; }

        public int Status { get; private set; }

        public string Html
        {
            get { return Page.DocumentNode.OuterHtml; }
        }

        public string Text(string xpath)
        {
            var node = Page.DocumentNode.SelectSingleNode(xpath);
            // Returns null when nothing matches; otherwise the decoded, trimmed text, e.g. "<td> A
            // &amp; B </td>" gives "A & B".
            return node == null ? null : HttpUtility.HtmlDecode(node.InnerText).Trim();
        }

        public List<string> Texts(string xpath)
        {
            var nodes = Page.DocumentNode.SelectNodes(xpath);
            // SelectNodes yields null rather than an empty collection when nothing matches, so
            // that case becomes an empty list.
            return nodes == null ? new List<string>() : nodes.Select(x => HttpUtility.HtmlDecode(x.InnerText).Trim()).ToList();
        }

        public SiteClient Get(string url)
        {
            // Relative paths such as "/Account/Login.aspx" resolve against Site; an absolute url
            // replaces it.
            return Send(new Uri(new Uri(Site), url), null);
        }

        /// <summary>Submits the page's form as a click on <paramref name="eventTarget"/> (a button's name or a __doPostBack target).</summary>
        public SiteClient PostBack(string eventTarget, IDictionary<string, string> changes = null, bool isButton = false)
        {
            var form = Page.DocumentNode.SelectSingleNode("//form");
            var fields = new List<KeyValuePair<string, string>>();
            foreach (var input in form.SelectNodes(".//input[@name]|.//select[@name]|.//textarea[@name]"))
            {
                var name = input.GetAttributeValue("name", null);
                var type = input.GetAttributeValue("type", "text").ToLowerInvariant();
                // Skips unchecked checkboxes and radios and every submit or image input, since
                // only the clicked button is added later; && binds tighter than ||, so the checked
                // test applies only to checkboxes and radios.
                if ((type == "checkbox" || type == "radio") && input.Attributes["checked"] == null || type == "submit" || type == "image")
                {
                    continue;
                }
                // A select sends its selected option, or its first option when none is marked; a
                // select with no options yields null, which is posted as empty text.
                var value = input.Name == "select"
                    ? (input.SelectSingleNode(".//option[@selected]") ?? input.SelectSingleNode(".//option"))?.GetAttributeValue("value", string.Empty)
                    : input.Name == "textarea" ? input.InnerText : input.GetAttributeValue("value", string.Empty);
                fields.Add(new KeyValuePair<string, string>(name, HttpUtility.HtmlDecode(value ?? string.Empty)));
            }
            // ToDictionary throws ArgumentException if two kept fields share a name.
            var posted = fields.ToDictionary(x => x.Key, x => x.Value);
            foreach (var change in changes ?? new Dictionary<string, string>())
            {
                // Changes overwrite scraped values or add new fields, keyed by the posted name as
                // returned by NameOf or NameAt.
                posted[change.Key] = change.Value;
            }
            // A button click is sent as the button's name with a value; a link postback instead
            // names its target in __EVENTTARGET.
            if (isButton)
            {
                posted[eventTarget] = "submit";
            }
            else
            {
                posted["__EVENTTARGET"] = eventTarget;
            }
            // Null values are dropped; keys and values are URL-encoded, e.g. "ctl00$Main$Name"
            // becomes "ctl00%24Main%24Name".
            var body = string.Join("&", posted.Where(x => x.Value != null).Select(x => HttpUtility.UrlEncode(x.Key) + "=" + HttpUtility.UrlEncode(x.Value)));
            // Without an action attribute the form posts back to the current Url; the attribute is
            // HTML-decoded because "&" appears as "&amp;" in markup.
            var action = HttpUtility.HtmlDecode(form.GetAttributeValue("action", Url.ToString()));
            return Send(new Uri(Url, action), body);
        }

        /// <summary>The name of the page's input with the given id ending (ASP.NET prefixes ids with its naming containers).</summary>
        public string NameOf(string idEnding)
        {
            // Throws when no element with both a name and an id ends with the text; the first
            // match in document order wins, so a short ending can hit another control.
            return Page.DocumentNode.SelectNodes("//*[@name][@id]").First(x => x.Id.EndsWith(idEnding)).GetAttributeValue("name", null);
        }

        /// <summary>Signs in through the login page with an account of Web.config.</summary>
        public SiteClient SignIn(string password = "vDataScraper-admin", string user = "admin")
        {
            // Loads the login page first so PostBack has its form and hidden fields to send back.
            Get("/Account/Login.aspx");
            // Each NameOf reads the freshly loaded page; isButton posts the login button's name as
            // the click.
            return PostBack(NameOf("_LoginButton"), new Dictionary<string, string> { { NameOf("_UserName"), user }, { NameOf("_Password"), password } }, true);
        }

        /// <summary>The name of the form field at the given XPath.</summary>
        public string NameAt(string xpath)
        {
            // Throws NullReferenceException when the XPath matches nothing, and returns null when
            // the node has no name.
            return Page.DocumentNode.SelectSingleNode(xpath).GetAttributeValue("name", null);
        }

        /// <summary>The __doPostBack target of the link with the given id ending, or at the given XPath (links have no name).</summary>
        public string PostBackTarget(string idEndingOrXPath)
        {
            // A leading slash marks an XPath; any other text is matched as an id ending against
            // links that have an id.
            var link = idEndingOrXPath.StartsWith("/") ? Page.DocumentNode.SelectSingleNode(idEndingOrXPath) : Page.DocumentNode.SelectNodes("//a[@id]").First(x => x.Id.EndsWith(idEndingOrXPath));
            // Takes the first quoted argument of __doPostBack in the decoded href, e.g.
            // "javascript:__doPostBack('ctl00$Main$Grid','Page$2')" gives "ctl00$Main$Grid"; an
            // href without it gives an empty string.
            return System.Text.RegularExpressions.Regex.Match(HttpUtility.HtmlDecode(link.GetAttributeValue("href", string.Empty)), @"__doPostBack\('([^']+)'").Groups[1].Value;
        }

        /// <summary>
        /// Sends a GET when body is null and a form-encoded POST otherwise.
        /// </summary>
        private SiteClient Send(Uri url, string body)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.CookieContainer = cookies;
            request.AllowAutoRedirect = true;
            if (body != null)
            {
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                var bytes = Encoding.UTF8.GetBytes(body);
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(bytes, 0, bytes.Length);
                }
            }
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response != null)
            {
                // Error statuses such as 404 or 500 come as a WebException carrying a response,
                // which is read like any other so tests can check Status and the error page;
                // failures with no response, such as a refused connection, still throw.
                response = (HttpWebResponse)e.Response;
            }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                Status = (int)response.StatusCode;
                // ResponseUri is the address after redirects, and PostBack resolves form actions
                // against it.
                Url = response.ResponseUri;
                Page = new HtmlDocument();
                // The body is decoded as UTF-8 whatever charset the response declares.
                Page.LoadHtml(reader.ReadToEnd());
            }
            // Returning this lets calls chain, e.g. Get(url).PostBack(target).
            return this;
        }
    }
}
