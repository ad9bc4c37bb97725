/*
 * Loads one web page into an HtmlAgilityPack document and reads values from it by XPath: text,
 * inner HTML, attributes and node sets. It also turns links found on the page into absolute URLs.
 * A subclass first loads a page through a LoadParsedPage overload or the url constructor, which
 * sets Url and then Page. Every query helper reads Page and returns an empty string or null while
 * no page is loaded. Loading can save the parsed page and its URL as two files in the current
 * directory, and a later load reuses them only when the stored URL matches.
 * GetStringFromXPathCollection runs a list of configured extraction rules through the query
 * helpers and joins what they find.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using HtmlAgilityPack;
using NLog;
using HtmlDocument = HtmlAgilityPack.HtmlDocument;
using HtmlNode = HtmlAgilityPack.HtmlNode;
using HtmlNodeCollection = HtmlAgilityPack.HtmlNodeCollection;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.Extensions;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.Settings;

namespace MeltaNor.JalnoZo.vDataScraper.DataScraper.Base
{
    /// <summary>
    /// Holds only the most recently loaded page: each load replaces Url and Page, so one instance
    /// answers queries about one page at a time.
    /// </summary>
    internal abstract class PageParserBase
    {
        #region Fields

        /// <summary>
        /// Cache file for the parsed page, relative to the current working directory; it is written
        /// only when tryLoadFromFile is set and is always used together with the URL file below.
        /// </summary>
        private string defaultFileName = "parsedPage.txt";
        /// <summary>
        /// Holds the address of the cached page; CheckExistLocalFile compares its text with Url to
        /// decide whether the cached page belongs to the address being loaded.
        /// </summary>
        private string defaultFileUrlName = "parsedPageUrl.txt";

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Leaves Url and Page null, so a page must be loaded before PageUrl, SiteUrl or GetAnchor
        /// are used, because they all read Url.
        /// </summary>
        public PageParserBase()
        { }

        public PageParserBase(string url, Encoding defaultEncoding = null)
        {
            // Downloads during construction without file caching; a failed request propagates out
            // of the constructor.
            LoadParsedPage(url, defaultEncoding);
        }

        #endregion Constructors

        #region Properties
        /// <summary>
        /// Stahovaná stránka před parsováním
        /// </summary>
        public HtmlDocument Page { get; private set; }
        /// <summary>
        /// Adresa stahované stránky
        /// </summary>
        public string Url { get; private set; }

        protected static Logger Logger
        {
            // Asks LogManager for a logger on every access instead of keeping one in a field.
            get { return LogManager.GetCurrentClassLogger(); }
        }

        /// <summary>
        /// Adresa zprocesovávaného dokumentu
        /// </summary>
        protected string PageUrl
        {
            get
            {
                if (Url.Contains('?'))
                {
                    return Url.Split('?')[0];
                }
                return Url;
            }
        }

        /// <summary>
        /// Url stránky bez lomítka
        /// </summary>
        protected string SiteUrl
        {
            get
            {
                string url = Url;
                if (!ContainsProtocol(url))
                {
                    url = "http://" + url;
                }
                Uri uri = new Uri(url);
                return string.Format("{0}://{1}", uri.Scheme, uri.Authority);
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Opens a response stream for any address without changing this instance's Url or Page;
        /// the caller must dispose the returned stream.
        /// </summary>
        public static Stream GetStream(string url, Encoding defaultEncoding = null)
        {
            return GetStreamFromUrl(url);
        }

        /// <summary>
        /// Resolves an href taken from the page against Url. The forms are checked in a fixed
        /// order: absolute, "..", "./", "//", "/", "?", and any other path last. An empty or null
        /// argument throws.
        /// </summary>
        public string GetAnchor(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException("null.");
            }
            // Decodes escaped ampersands left in href values, so "list?a=1&amp;b=2" becomes
            // "list?a=1&b=2" before the link is resolved.
            url = url.Replace("&amp;", "&");

            if (ContainsProtocol(url))
            {
                return url;
            }

            // Links that climb to a parent directory are rejected with NotImplementedException and
            // are not resolved.
            if (url.StartsWith(".."))
            {
                throw new NotImplementedException("Relativní url odkazující se výše nejsou zatím podoporovány.");
            }

            // "./detail" is handled by recursing on "detail", so it goes through the remaining
            // checks.
            if (url.StartsWith("./"))
            {
                return GetAnchor(url.Substring(2));
            }
            if (url.StartsWith("//"))
            {
                return "http:" + url;
            }

            if (url.StartsWith("/"))
            {
                string cutted = SiteUrl;

                if (cutted.EndsWith("/"))
                {
                    cutted = cutted.Substring(0, cutted.Length - 1);
                }
                return cutted + url;
            }
            if (url.StartsWith("?"))
            {
                return PageUrl + url;
            }
            return new Uri(new Uri(PageUrl), url).ToString();
        }

        /// <summary>
        /// Returns an empty string when no page is loaded, the XPath matches nothing, or the
        /// attribute is missing. A given node only scopes relative XPaths; one starting with "//"
        /// still searches the whole document.
        /// </summary>
        public string GetAttributeFromHtmlNode(string xPath, string attr, HtmlNode node = null)
        {
            if (Page != null && Page.DocumentNode != null)
            {
                HtmlNode pom;
                if (node == null)
                {
                    pom = Page.DocumentNode.SelectSingleNode(xPath);
                }
                else
                {
                    pom = node.SelectSingleNode(xPath);
                }
                if (pom != null)
                {
                    return pom.GetAttributeValue(attr, string.Empty);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Same lookup as the attribute helper, but it returns the node itself, or null on a miss.
        /// </summary>
        public HtmlNode GetHtmlNode(string xPath, HtmlNode node = null)
        {
            if (Page != null && Page.DocumentNode != null)
            {
                HtmlNode pom;
                if (node == null)
                {
                    pom = Page.DocumentNode.SelectSingleNode(xPath);
                }
                else
                {
                    pom = node.SelectSingleNode(xPath);
                }
                if (pom != null)
                {
                    return pom;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null, not an empty collection, when no page is loaded or nothing matches, so
        /// callers check for null before enumerating.
        /// </summary>
        public HtmlNodeCollection GetHtmlNodes(string xPath, HtmlNode node = null)
        {
            if (Page != null && Page.DocumentNode != null)
            {
                HtmlNodeCollection pom;
                if (node == null)
                {
                    pom = Page.DocumentNode.SelectNodes(xPath);
                }
                else
                {
                    pom = node.SelectNodes(xPath);
                }
                if (pom != null)
                {
                    return pom;
                }
            }
            return null;
        }

        /// <summary>
        /// Inner HTML is returned as is, without trimming; a miss gives an empty string.
        /// </summary>
        public string GetInnerHtmlFromHtmlNode(string xPath, HtmlNode node = null)
        {
            if (Page != null && Page.DocumentNode != null)
            {
                HtmlNode pom;
                if (node == null)
                {
                    pom = Page.DocumentNode.SelectSingleNode(xPath);
                }
                else
                {
                    pom = node.SelectSingleNode(xPath);
                }
                if (pom != null)
                {
                    return pom.InnerHtml;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Only surrounding whitespace is removed here; callers that need non-breaking spaces
        /// normalised pass the result through GetHtmlCleanString.
        /// </summary>
        public string GetInnerTextFromHtmlNode(string xPath, HtmlNode node = null)
        {
            if (Page != null && Page.DocumentNode != null)
            {
                HtmlNode pom;
                if (node == null)
                {
                    pom = Page.DocumentNode.SelectSingleNode(xPath);
                }
                else
                {
                    pom = node.SelectSingleNode(xPath);
                }
                if (pom != null)
                {
                    return pom.InnerText.Trim();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Stream variant: the encoding comes as a name, which TryGetDefaultEncoding resolves; a
        /// null or unknown name falls through to detection. On the download path this method
        /// disposes the stream; when the cached file is used, the stream is left open.
        /// </summary>
        public void LoadParsedPage(Stream stream, string url, string defaultEncoding = null, bool tryLoadFromFile = false)
        {
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException(url);
            }

            // Url must be set before the cache check, because CheckExistLocalFile compares the
            // stored address with it.
            Url = url;
            HtmlDocument pageDocument = new HtmlDocument();
            pageDocument.OptionFixNestedTags = true;

            if (tryLoadFromFile && CheckExistLocalFile())
            {
                pageDocument.Load(Path.Combine(Directory.GetCurrentDirectory(), defaultFileName));
            }
            else
            {
                Encoding pomEncoding = TryGetDefaultEncoding(defaultEncoding);

                if (pomEncoding != null)
                {
                    // The final argument lets a byte order mark in the content override the given
                    // encoding.
                    pageDocument.Load(stream, pomEncoding, true);
                }
                else
                {
                    // With no known encoding, the body is copied into memory so it can be read
                    // twice, once by DetectEncoding and once by Load, with Position reset to 0
                    // before each read.
                    var content = new MemoryStream();
                    stream.CopyTo(content);
                    content.Position = 0;
                    var encoding = pageDocument.DetectEncoding(content, true);
                    content.Position = 0;
                    if (encoding == null)
                    {
                        // Falls back to UTF-8 when the content declares no encoding.
                        pageDocument.Load(content, Encoding.UTF8);
                    }
                    else
                    {
                        pageDocument.Load(content, encoding);
                    }
                }
                stream.Dispose();

                if (tryLoadFromFile)
                {
                    // ElementsFlags is a static HtmlAgilityPack table, so removing "script"
                    // changes how every later document in the process is parsed, not just this
                    // one. The options set after Load affect only the saved XML output.
                    HtmlNode.ElementsFlags.Remove("script");
                    pageDocument.OptionOutputAsXml = true;
                    pageDocument.OptionFixNestedTags = true;
                    pageDocument.OptionAutoCloseOnEnd = true;
                    pageDocument.Save(defaultFileName);
                    File.WriteAllText(Path.Combine(Directory.GetCurrentDirectory(), defaultFileUrlName), Url);
                }
                else
                {
                    // Without caching, old cache files are removed, so a later tryLoadFromFile
                    // call downloads again instead of reusing stale content.
                    if (File.Exists(Path.Combine(Directory.GetCurrentDirectory(), defaultFileName)))
                    {
                        File.Delete(Path.Combine(Directory.GetCurrentDirectory(), defaultFileName));
                    }
                    if (File.Exists(Path.Combine(Directory.GetCurrentDirectory(), defaultFileUrlName)))
                    {
                        File.Delete(Path.Combine(Directory.GetCurrentDirectory(), defaultFileUrlName));
                    }
                }
            }

            // Page is assigned only after loading succeeds; if loading throws, the previous Page
            // stays while Url already holds the new address.
            Page = pageDocument;
        }

        /// <summary>
        /// URL variant: it downloads from Url itself and takes an Encoding object directly.
        /// Otherwise it follows the same cache, detection and cleanup steps as the stream variant.
        /// </summary>
        public void LoadParsedPage(string url, Encoding defaultEncoding = null, bool tryLoadFromFile = false)
        {
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException(url);
            }

            Url = url;
            HtmlDocument pageDocument = new HtmlDocument();
            pageDocument.OptionFixNestedTags = true;

            if (tryLoadFromFile && CheckExistLocalFile())
            {
                pageDocument.Load(Path.Combine(Directory.GetCurrentDirectory(), defaultFileName));
            }
            else
            {
                // The parameterless GetStreamFromUrl reads the Url assigned just above; the using
                // block disposes the response stream after parsing.
                using (var stream = GetStreamFromUrl())
                {
                    if (defaultEncoding != null)
                    {
                        
                        pageDocument.Load(stream, defaultEncoding, true);
                    }
                    else
                    {
                        var content = new MemoryStream();
                        stream.CopyTo(content);
                        content.Position = 0;
                        var encoding = pageDocument.DetectEncoding(content, true);
                        content.Position = 0;
                        if (encoding == null)
                        {
                            pageDocument.Load(content, Encoding.UTF8);
                        }
                        else
                        {
                            pageDocument.Load(content, encoding);
                        }
                    }
                }
                if (tryLoadFromFile)
                {
                    HtmlNode.ElementsFlags.Remove("script");
                    pageDocument.OptionOutputAsXml = true;
                    pageDocument.OptionFixNestedTags = true;
                    pageDocument.OptionAutoCloseOnEnd = true;
                    pageDocument.Save(defaultFileName);
                    File.WriteAllText(Path.Combine(Directory.GetCurrentDirectory(), defaultFileUrlName), Url);
                }
                else
                {
                    if (File.Exists(Path.Combine(Directory.GetCurrentDirectory(), defaultFileName)))
                    {
                        File.Delete(Path.Combine(Directory.GetCurrentDirectory(), defaultFileName));
                    }
                    if (File.Exists(Path.Combine(Directory.GetCurrentDirectory(), defaultFileUrlName)))
                    {
                        File.Delete(Path.Combine(Directory.GetCurrentDirectory(), defaultFileUrlName));
                    }
                }
            }

            Page = pageDocument;
        }

        /// <summary>
        /// On success the live response stream is returned and the WebResponse is not closed here,
        /// so disposing the stream is what releases the response. On failure the response is closed
        /// and the request aborted before the exception is rethrown.
        /// </summary>
        protected static Stream GetStreamFromUrl(string url)
        {
            WebResponse response = null;
            WebRequest request = null;

            try
            {
                request = WebRequest.Create(url);
                response = request.GetResponse();
                return response.GetResponseStream();
            }
            catch (Exception e)
            {
                if (response != null)
                {
                    response.Close();
                }
                // a request cut short by Stop's abort keeps its connection, and the next ones to that server wait for it
                if (request != null)
                {
                    request.Abort();
                }
                throw e;
            }
        }

        protected bool ContainsProtocol(string url)
        {
            bool containsProtocol = false;
            if (!string.IsNullOrEmpty(url))
            {
                Regex regex = new Regex("^https?://", RegexOptions.IgnoreCase);
                containsProtocol = regex.IsMatch(url);
            }
            return containsProtocol;
        }

        protected string GetHtmlCleanString(string text)
        {
            text = HttpUtility.HtmlEncode(text).Replace("&#160;", " ");
            return HttpUtility.HtmlDecode(text);
        }

        protected Stream GetStreamFromUrl()
        {
            return GetStreamFromUrl(Url);
        }

        /// <summary>
        /// Reads the whole body one byte at a time and decodes it with the given encoding; an empty
        /// body gives null instead of an empty string.
        /// </summary>
        protected string GetStringFromUrl(Encoding encoding)
        {
            byte[] page = null;

            WebResponse response = null;
            WebRequest request = null;

            try
            {
                request = WebRequest.Create(Url);
                response = request.GetResponse();
                using (Stream stream = response.GetResponseStream())
                {

                    List<byte> list = new List<byte>();
                    int pom = stream.ReadByte();
                    while (pom > -1)
                    {
                        list.Add((byte)pom);
                        pom = stream.ReadByte();
                    }
                    if (list.Count > 0)
                    {
                        page = list.ToArray();
                    }
                }
            }
            catch (Exception e)
            {
                if (response != null)
                {
                    response.Close();
                }
                throw e;
            }

            if (page != null)
            {
                return encoding.GetString(page);
            }
            return null;
        }

        /// <summary>
        /// Tries the configured rules in order, each adding its value plus ", ". A rule counts as a
        /// hit once the text is longer than the separator. Without goThroughEntireCollection, the
        /// first hit wins: with rules giving "" then "a.jpg", the first leaves ", ", which is
        /// reset, and the second gives "a.jpg". With it, hits accumulate: "X" and "Y" give "X, Y".
        /// </summary>
        protected string GetStringFromXPathCollection(List<ParseSettingItem> collection, string name, bool goThroughEntireCollection = false)
        {
            string separator = ", ";
            string value = string.Empty;

            foreach (ParseSettingItem item in collection)
            {
                switch (item.Method)
                {
                    case Enums.ParserMethod.GetInnerTextFromHtmlNode:
                        // The separator goes inside GetHtmlCleanString here, and node texts are
                        // cleaned too, but attribute values are not cleaned.
                        value += GetHtmlCleanString(GetInnerTextFromHtmlNode(item.XPath, null) + separator);
                        break;
                    case MeltaNor.JalnoZo.vDataScraper.DataScraper.Enums.ParserMethod.GetAttributeFromHtmlNode:
                        value += GetAttributeFromHtmlNode(item.XPath, item.AttributeName, null) + separator;
                        break;
                    case MeltaNor.JalnoZo.vDataScraper.DataScraper.Enums.ParserMethod.GetHtmlNodes:
                        var nodes = GetHtmlNodes(item.XPath, null);
                        if (nodes != null)
                        {
                            if (!string.IsNullOrEmpty(item.AttributeName))
                            {
                                // When an attribute name is set, only nodes that carry that
                                // attribute contribute, each with its trimmed value; without a
                                // name, each node's cleaned inner text is used.
                                foreach (var node in nodes.Where(x => x.Attributes[item.AttributeName] != null))
                                {
                                    value += node.Attributes[item.AttributeName].Value.Trim() + separator;
                                }
                            }
                            else
                            {
                                foreach (var node in nodes)
                                {
                                    value += GetHtmlCleanString(node.InnerText.Trim() + separator);
                                }
                            }
                        }
                        break;
                    default:
                        // An unsupported ParserMethod aborts the whole lookup, even if later rules
                        // could have found a value.
                        throw new NotImplementedException("Požadovaná metoda nebyla implementována - " + item.Method);
                }

                if (!string.IsNullOrEmpty(value) && value.Length > separator.Length)
                {
                    if (goThroughEntireCollection)
                    {
                        continue;
                    }
                    break;
                }
                else
                {
                    // A rule that added nothing but the separator is discarded, so an empty match
                    // never reaches the result.
                    value = string.Empty;
                }
            }

            // Nothing found by any rule raises an ArgumentException naming the field, the page and
            // the rules; an empty rule list returns an empty string instead.
            if (string.IsNullOrEmpty(value) && collection.Count > 0)
            {
                throw new ArgumentException(string.Format("Nepovedlo se načíst {2} na stránce {0} s parametry {1}", Url, collection.ToStringExt("# "), name));
            }

            if (value.Length >= separator.Length)
            {
                // Removes the trailing separator: "X, Y, " becomes "X, Y".
                return value.Remove(value.Length - separator.Length).Trim();
            }

            return value;
        }

        /// <summary>
        /// The cache counts as valid only when both files exist and the stored address equals Url,
        /// ignoring surrounding whitespace.
        /// </summary>
        private bool CheckExistLocalFile()
        {
            if (File.Exists(Path.Combine(Directory.GetCurrentDirectory(), defaultFileName)) &&
                File.Exists(Path.Combine(Directory.GetCurrentDirectory(), defaultFileUrlName)) )
            {
                var urlName = File.ReadAllText(Path.Combine(Directory.GetCurrentDirectory(), defaultFileUrlName));
                if (urlName.Trim() == Url.Trim())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null for a null or unknown encoding name, because the exception from
        /// Encoding.GetEncoding is swallowed; callers then fall back to encoding detection.
        /// </summary>
        private Encoding TryGetDefaultEncoding(string name)
        {
            Encoding pomEncoding = null;
            try
            {
                pomEncoding = Encoding.GetEncoding(name);
            }
            catch { }
            return pomEncoding;
        }

        #endregion Methods
    }
}
