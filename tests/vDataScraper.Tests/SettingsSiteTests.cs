/*
 * Drives the signed-in pages for editing a server's parse settings and the scraper's dictionaries,
 * checks what they save to the database, and scrapes RealtyMix again to see the changes used.
 * Field builds the XPath of one input of the settings editor, and Scrape runs the async manager
 * and reads back a stored realty of source server 2. The last test signs in as a viewer and finds
 * both pages without their save controls.
 */
using System.Collections.Generic;
using System.Linq;
using MeltaNor.JalnoZo.vDataScraper.Business;
using MeltaNor.JalnoZo.vDataScraper.Business.Entities;
using MeltaNor.JalnoZo.vDataScraper.DataScraper;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.Converters;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.Enums;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.Settings;
using Xunit;

namespace vDataScraper.Tests
{
    /// <summary>The parse-settings editor (Secured/Filter.aspx) and the dictionary editor (Secured/Dictionary.aspx).</summary>
    [Collection("site")]
    public class SettingsSiteTests
    {
        private readonly SiteFixture site;

        public SettingsSiteTests(SiteFixture site)
        {
            this.site = site;
        }

        /// <summary>
        /// Field("Property", "DescriptionXPath", 1, "XPath") selects the text input of the XPath
        /// span in row 1 of that property's fieldset; passing "select" targets a drop-down instead.
        /// </summary>
        private static string Field(string group, string property, int row, string key, string input = "input[@type='text']")
        {
            return "//div[@data-group='" + group + "']//fieldset[@data-name='" + property + "']/div[@class='row'][" + row + "]//span[@data-key='" + key + "']/" + input;
        }

        /// <summary>
        /// Switches to the site's database first so the scrape and the read both use the data that
        /// the site saved.
        /// </summary>
        private Realty Scrape(string server, string ownId)
        {
            site.UseSiteDatabase();
            new ManagerAsync(ScraperTests.Server(server)).DoAction(WhatToRunEnum.GetAllProperties);
            using (var facade = new FacadeSecured())
            {
                return facade.Context.RealtySet.Single(x => x.SourceServerId == 2 && x.OwnId == ownId);
            }
        }

        [Fact]
        public void AServersParseSettingsAreEditedSavedShownAndUsedByTheNextScrape()
        {
            var browser = new SiteClient().SignIn().Get("/Secured/Filter.aspx");
            // The server drop-down posts back and loads RealtyMix's settings into the editor.
            browser.PostBack(browser.NameOf("_ddlServers"), new Dictionary<string, string> { { browser.NameOf("_ddlServers"), "RealtyMix" } });
            Assert.Equal("//div[@class='description']", System.Web.HttpUtility.HtmlDecode(browser.Page.DocumentNode.SelectSingleNode(Field("Property", "DescriptionXPath", 1, "XPath")).GetAttributeValue("value", null)));

            browser.PostBack(browser.NameOf("_lbSave"), new Dictionary<string, string>
            {
                { browser.NameAt(Field("Property", "DescriptionXPath", 1, "XPath")), "//p[@class='address']" },
                { browser.NameAt(Field("Property", "PictureCollectionXPath", 1, "Method", "select")), ((int)ParserMethod.GetAttributeFromHtmlNode).ToString() },
                { browser.NameAt(Field("Property", "IndexPaths", 2, "Path")), "http://127.0.0.1:8090/nabidky/strana-2.html" },
                { browser.NameAt(Field("Property", "IndexPaths", 2, "XPath")), "//ul[@class='offers']//a[@class='detail']" },
            }, true);

            site.UseSiteDatabase();
            using (var facade = new FacadeSecured())
            {
                var saved = SettingsConstants.DeSerialize<ParseSetting>(facade.GetFilters(2).Single().ParseSettingSerialized);
                Assert.Equal("//p[@class='address']", saved.Property.DescriptionXPath.Single().XPath);
                Assert.Equal(ParserMethod.GetAttributeFromHtmlNode, saved.Property.PictureCollectionXPath.Single().Method);
                Assert.Equal(new[] { "http://127.0.0.1:8090/nabidky/strana-1.html", "http://127.0.0.1:8090/nabidky/strana-2.html" }, saved.Property.IndexPaths.Select(x => x.Path));
                Assert.Equal(2, facade.Context.ServerSettingSet.Count(x => x.SourceServerId == 2));
            }

            browser = new SiteClient().SignIn().Get("/Secured/Filter.aspx");
            browser.PostBack(browser.NameOf("_ddlServers"), new Dictionary<string, string> { { browser.NameOf("_ddlServers"), "RealtyMix" } });
            // A fresh session shows the saved XPath, and the selected method option's value is the
            // number of the method that was posted.
            Assert.Equal("//p[@class='address']", System.Web.HttpUtility.HtmlDecode(browser.Page.DocumentNode.SelectSingleNode(Field("Property", "DescriptionXPath", 1, "XPath")).GetAttributeValue("value", null)));
            Assert.Equal("40", browser.Page.DocumentNode.SelectSingleNode(Field("Property", "PictureCollectionXPath", 1, "Method", "select/option[@selected]")).GetAttributeValue("value", null));

            var flat = Scrape("RealtyMix", "1001");
            // The description now comes from the address element, and the attribute method yields
            // a single picture URL.
            Assert.Equal("Vinohradská 10, Praha 2 - Vinohrady", flat.Description);
            Assert.Equal("http://127.0.0.1:8090/img/byt.svg", flat.PictureUrls);
        }

        /// <summary>
        /// Takes the dictionaries row with the highest ID, the most recently saved one.
        /// </summary>
        private static Dictionaries NewestDictionaries()
        {
            using (var facade = new FacadeSecured())
            {
                return Dictionaries.Load(facade.Context.DictSerializedSet.OrderByDescending(x => x.ID).First().DicsSerialized);
            }
        }

        [Fact]
        public void DictionariesAreEditedSavedAndUsedByTheNextScrape()
        {
            var browser = new SiteClient().SignIn().Get("/Secured/Dictionary.aspx");
            const string properties = "//fieldset[@data-name='realtyProperties']/div[@class='entry']";
            // The first entry receives the new pair; the other two rows are picked by their
            // current values.
            var added = browser.Page.DocumentNode.SelectSingleNode(properties + "[1]");
            var discounted = browser.Page.DocumentNode.SelectSingleNode(properties + "[input[@value='zlevněno']]");
            var electricity = browser.Page.DocumentNode.SelectSingleNode("//fieldset[@data-name='realtyAttributesElectricity']/div[@class='entry'][input[@value='5']]");
            browser.PostBack(browser.NameOf("_Button1"), new Dictionary<string, string>
            {
                { added.SelectSingleNode("input[contains(@id,'txtValue')]").GetAttributeValue("name", null), "číslo zakázky" },
                { added.SelectSingleNode("input[contains(@id,'txtKey')]").GetAttributeValue("name", null), "AdvertiserContractId" },
                { discounted.SelectSingleNode("input[contains(@id,'hfDeleted')]").GetAttributeValue("name", null), "10" },
                { electricity.SelectSingleNode("input[contains(@id,'txtKey')]").GetAttributeValue("name", null), "Electricity230" },
            }, true);

            site.UseSiteDatabase();
            var saved = NewestDictionaries();
            Assert.Equal("AdvertiserContractId", saved.RealtyProperties["číslo zakázky"]);
            Assert.False(saved.RealtyProperties.ContainsKey("zlevněno"));
            // Inverts the Electricity entries whose keys start with "5", mapping each value back
            // to its key.
            var byValue = saved.GetDictionary("Electricity").Where(x => x.Key.StartsWith("5")).ToDictionary(x => x.Value, x => x.Key);
            Assert.Equal("5", byValue["Electricity120"]);
            Assert.NotEqual("5", byValue["Electricity230"]);
            Assert.NotNull(browser.Page.DocumentNode.SelectSingleNode(properties + "[input[@value='číslo zakázky']]"));

            // The new mapping makes the next scrape read the contract number into
            // AdvertiserContractId.
            Assert.Equal("PRG-1001", Scrape("RealtyMix", "1001").AdvertiserContractId);
        }

        [Fact]
        public void DictionaryProblemsAreResolvedIntoTheDictionaries()
        {
            site.UseSiteDatabase();
            int before;
            using (var facade = new FacadeSecured())
            {
                // An extra problem row ensures there is something to resolve, and it is included
                // in the count shown.
                facade.Context.DictionaryErrorsSet.Add(new DictionaryErrors { DicKey = "testovací klíč", DicValue = "hodnota" });
                facade.Context.SaveChanges();
                before = facade.GetDicProblemCount();
            }
            var browser = new SiteClient().SignIn().Get("/Secured/Dictionary.aspx");
            Assert.Equal("Slovník má " + before + " problémových položek.", browser.Text("//span[contains(@id,'lCount')]"));
            var changes = new Dictionary<string, string>();
            // Finds a problem row by its key and posts the choice in its first drop-down together
            // with its hidden key and value fields.
            System.Action<string, string, string, string> resolve = (key, first, hfKey, hfValue) =>
            {
                var row = browser.Page.DocumentNode.SelectSingleNode("//tr[@class='problem'][td/input[@value='" + key + "']]");
                changes[row.SelectSingleNode(".//select[@class='dic-first']").GetAttributeValue("name", null)] = first;
                changes[row.SelectSingleNode(".//input[contains(@id,'_hfKey')]").GetAttributeValue("name", null)] = hfKey;
                changes[row.SelectSingleNode(".//input[contains(@id,'_hfValue')]").GetAttributeValue("name", null)] = hfValue;
            };
            resolve("orientace", "3", "PriceInfo", string.Empty);
            resolve("stavba", "2", "8", "39");
            resolve("energetická náročnost budovy", "-10", string.Empty, string.Empty);
            resolve("testovací klíč", "-20", string.Empty, string.Empty);
            browser.PostBack(browser.NameOf("_btnSave"), changes, true);

            site.UseSiteDatabase();
            using (var facade = new FacadeSecured())
            {
                var keys = new[] { "orientace", "stavba", "energetická náročnost budovy", "testovací klíč" };
                // None of the four resolved keys remain among the problem rows, so the count
                // drops.
                Assert.Equal(0, facade.Context.DictionaryErrorsSet.Count(x => keys.Contains(x.DicKey)));
                var after = facade.GetDicProblemCount();
                Assert.True(after < before);
                // The page's label reports the new count straight after saving.
                Assert.Equal("Slovník má " + after + " problémových položek.", browser.Text("//span[contains(@id,'lCount')]"));
            }
            var saved = NewestDictionaries();
            Assert.Equal("PriceInfo", saved.RealtyProperties["orientace"]);
            Assert.Equal("Construciton", saved.RealtyAttributeGroups["stavba"]);
            // The fourth key was only removed from the problems; it was not added to any of these
            // dictionaries.
            Assert.Contains("energetická náročnost budovy", saved.IgnoredListKey);
        }

        [Fact]
        public void AnOperatorWhoIsNotAdminSeesBothPagesWithoutSaving()
        {
            // The viewer account can open both pages, but neither page renders its save buttons.
            var browser = new SiteClient().SignIn("vDataScraper-viewer", "viewer").Get("/Secured/Filter.aspx");
            Assert.NotNull(browser.Page.DocumentNode.SelectSingleNode("//div[@data-group='Property']"));
            Assert.Null(browser.Page.DocumentNode.SelectSingleNode("//input[contains(@id,'lbSave')]"));

            browser.Get("/Secured/Dictionary.aspx");
            Assert.NotNull(browser.Page.DocumentNode.SelectSingleNode("//fieldset[@data-name='realtyProperties']"));
            Assert.Null(browser.Page.DocumentNode.SelectSingleNode("//input[contains(@id,'Button1') or contains(@id,'btnSave')]"));
        }
    }
}
