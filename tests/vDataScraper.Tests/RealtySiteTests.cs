/*
 * Drives the public realty site through SiteClient, which fetches pages, sends ASP.NET postbacks
 * and reads nodes by XPath. The tests cover the search form with its ordering and paging, the
 * detail page of one realty with its parameter table, gallery and map script, the desktop/mobile
 * view switcher, and the logging of a page error into the Errors table. Tests that read or change
 * data first call UseSiteDatabase on the shared fixture. They then work on entities through
 * short-lived FacadeSecured instances before or after requesting pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using MeltaNor.JalnoZo.vDataScraper.Business;
using MeltaNor.JalnoZo.vDataScraper.Business.Entities;
using Xunit;

namespace vDataScraper.Tests
{
    /// <summary>
    /// xUnit runs all classes of the "site" collection one after another, never in parallel, and
    /// gives them one shared SiteFixture instance.
    /// </summary>
    [Collection("site")]
    public class RealtySiteTests
    {
        private readonly SiteFixture site;

        public RealtySiteTests(SiteFixture site)
        {
            this.site = site;
        }

        /// <summary>
        /// Keeps the leading digits and spaces of each price text, stops at the first other
        /// character and drops the spaces, so "4 500 000 Kč" becomes 4500000.
        /// </summary>
        private static List<int> Prices(SiteClient browser)
        {
            return browser.Texts("//div[@class='price']").Select(x => int.Parse(new string(x.TakeWhile(c => char.IsDigit(c) || char.IsWhiteSpace(c)).Where(char.IsDigit).ToArray()))).ToList();
        }

        [Fact]
        public void SearchingFiltersByTheFormThenOrdersAndPages()
        {
            // An unfiltered listing shows 10 per page, which gives "10 z 15" for the 15 seeded
            // offers.
            var browser = new SiteClient().Get("/realtylist.aspx");
            Assert.Contains("c=10", browser.Url.Query);
            Assert.Equal("10 z 15 nabídek", browser.Text("//div[@class='count']"));

            // The checkbox is found by its value because its name attribute is generated by the
            // page; the name is needed as a form key.
            var twoPlusKk = browser.Page.DocumentNode.SelectSingleNode("//input[@type='checkbox'][@value='4']").GetAttributeValue("name", null);
            // The postback carries type, operation, locality, a price range and the checked box,
            // which narrows the list to three offers.
            browser.PostBack(browser.PostBackTarget("_searchBtn"), new Dictionary<string, string>
            {
                { browser.NameOf("_ddlType"), "1" }, { browser.NameOf("_ddlOperation"), "1" }, { browser.NameOf("_txtLocality"), "Praha" },
                { browser.NameOf("_txtPriceFrom"), "1000000" }, { browser.NameOf("_txtPriceTo"), "5000000" }, { twoPlusKk, "4" },
            });
            Assert.Equal("3 z 3 nabídek", browser.Text("//div[@class='count']"));
            Assert.Equal(new[] { "Prodej bytu 2+kk 54 m²" }, browser.Texts("//div[@class='realty']/h3").Distinct());
            // After the postback the form keeps the posted selections, so the chosen option and
            // the checkbox come back marked.
            Assert.Equal("1", browser.Page.DocumentNode.SelectSingleNode("//select[contains(@id,'ddlType')]/option[@selected]").GetAttributeValue("value", null));
            Assert.NotNull(browser.Page.DocumentNode.SelectSingleNode("//input[@type='checkbox'][@value='4'][@checked]"));

            // A fresh client starts again from the default unfiltered list, so the ordering below
            // applies to all 15 offers.
            browser = new SiteClient().Get("/realtylist.aspx");
            browser.PostBack(browser.PostBackTarget("_LinkButton2"));
            // The first four prices fall from 4500000 to 1200000, so this link orders by
            // descending price.
            Assert.Equal(new[] { 4500000, 4500000, 4500000, 1200000 }, Prices(browser).Take(4));
            browser.PostBack(browser.PostBackTarget("_LinkButton1"));
            var firstPage = Prices(browser);
            // The other link orders the first page by ascending price.
            Assert.Equal(firstPage.OrderBy(x => x), firstPage);

            // The pager href is read raw from the HTML, so its &amp; must be turned back into &
            // before it can be requested.
            browser.Get(browser.Page.DocumentNode.SelectSingleNode("//div[@class='pager']//a[.='2']").GetAttributeValue("href", null).Replace("&amp;", "&"));
            // Page 2 holds the remaining 5 of 15, and its lowest price is not below page 1's
            // highest, so the ascending order carries on across pages.
            Assert.Equal("5 z 15 nabídek", browser.Text("//div[@class='count']"));
            Assert.True(Prices(browser).Min() >= firstPage.Max());
        }

        [Fact]
        public void ARealtyShowsItsDetailTagsPhotosAndMapData()
        {
            long id, houseId;
            site.UseSiteDatabase();
            using (var facade = new FacadeSecured())
            {
                // Realties 1001 and 1002 of source server 3 are the flat and the house that the
                // detail pages are checked against.
                var realty = facade.Context.RealtySet.Single(x => x.SourceServerId == 3 && x.OwnId == "1001");
                houseId = facade.Context.RealtySet.Single(x => x.SourceServerId == 3 && x.OwnId == "1002").ID;
                id = realty.ID;
                realty.AdvertiserContractId = "PRG-1001";
                // The value 2 is shown as "B" in the parameter table below.
                realty.EnergyLabelEnum = 2;
                // an attribute of no group is left out of the tags
                realty.RealtyAttribute.Add(new RealtyAttribute { Attribute = new MeltaNor.JalnoZo.vDataScraper.Business.Entities.Attribute { Value = "bez skupiny" } });
                facade.Context.SaveChanges();
            }

            var browser = new SiteClient().Get("/RealtyDetail.aspx?id=" + id);

            Assert.Equal("Prodej bytu 2+kk 54 m²", browser.Text("//h1"));
            // Splitting on a null separator cuts at any whitespace, so line breaks and runs of
            // spaces inside the price collapse to single spaces.
            Assert.Equal("4 500 000 Kč za nemovitost", string.Join(" ", browser.Text("//p[@class='price']").Split((char[])null, StringSplitOptions.RemoveEmptyEntries)));
            Assert.Equal("Vinohradská 10, Praha 2 - Vinohrady", browser.Text("//p[@class='address']"));
            // The content attribute is read undecoded, so the entity for ý is replaced by hand
            // before the comparison.
            Assert.StartsWith("Prostorný byt 2+kk", browser.Page.DocumentNode.SelectSingleNode("//meta[@name='description']").GetAttributeValue("content", null).Replace("&#253;", "ý"));
            Assert.Equal(new[] { "http://127.0.0.1:8090/img/byt.svg", "http://127.0.0.1:8090/img/byt-2.svg" },
                browser.Page.DocumentNode.SelectNodes("//div[@class='gallery']/img").Select(x => x.GetAttributeValue("src", null)));
            // Maps each parameter row's label cell to its decoded value cell; a repeated label
            // would make ToDictionary throw.
            var rows = browser.Page.DocumentNode.SelectNodes("//table[@class='parameters']//tr").ToDictionary(x => x.SelectSingleNode("td[1]").InnerText.Trim(), x => System.Web.HttpUtility.HtmlDecode(x.SelectSingleNode("td[2]").InnerText.Trim()));
            Assert.Equal("Byt", rows["Typ"]);
            Assert.Equal("2+kk", rows["Dispozice"]);
            Assert.Equal("Cihlová", rows["Konstrukce objektu"]);
            Assert.Equal("Ano", rows["Výtah"]);
            Assert.Equal("PRG-1001", rows["Číslo zakázky"]);
            Assert.Equal("B", rows["Energetická náročnost"]);
            Assert.Equal("Jana Nová", rows["Makléř"]);
            // The phone number is printed with non-breaking spaces between its groups.
            Assert.StartsWith("777\u00A0123\u00A0456", rows["Telefon"]);
            Assert.Contains("var position = ['50.0755','14.4378'];", browser.Html);
            Assert.Contains("InitializeMap();", browser.Html);

            // The house was given no contract number or energy label, so neither row appears on
            // its page.
            var house = new SiteClient().Get("/RealtyDetail.aspx?id=" + houseId);
            Assert.Null(house.Page.DocumentNode.SelectSingleNode("//td[.='Číslo zakázky']"));
            Assert.Null(house.Page.DocumentNode.SelectSingleNode("//td[.='Energetická náročnost']"));

            // A missing id, a zero id and a non-numeric id all end in a 404 with the same plain
            // message.
            foreach (var missing in new[] { "", "?id=0", "?id=abc" })
            {
                var notFound = new SiteClient().Get("/RealtyDetail.aspx" + missing);
                Assert.Equal(404, notFound.Status);
                Assert.Equal("Nemovitost nebyla nalezena.", notFound.Page.DocumentNode.InnerText);
            }
        }

        [Fact]
        public void TheViewSwitcherTogglesTheMobileMaster()
        {
            var browser = new SiteClient().Get("/RealtyDetail.aspx?id=1");
            Assert.StartsWith("Zobrazení: Desktop", browser.Text("//div[@id='viewSwitcher']"));

            // Following the switcher link lands back on the same detail URL, now rendered with the
            // mobile master.
            browser.Get(browser.Page.DocumentNode.SelectSingleNode("//div[@id='viewSwitcher']/a").GetAttributeValue("href", null));
            Assert.Equal("/RealtyDetail.aspx?id=1", browser.Url.PathAndQuery);
            Assert.StartsWith("Zobrazení: Mobile", browser.Text("//div[@id='viewSwitcher']"));
            Assert.Equal("mobile", browser.Page.DocumentNode.SelectSingleNode("//body").GetAttributeValue("class", null));

            // A second click switches back, so the link toggles between the two views.
            browser.Get(browser.Page.DocumentNode.SelectSingleNode("//div[@id='viewSwitcher']/a").GetAttributeValue("href", null));
            Assert.StartsWith("Zobrazení: Desktop", browser.Text("//div[@id='viewSwitcher']"));
        }

        [Fact]
        public void APageErrorIsWrittenToTheErrorsTable()
        {
            site.UseSiteDatabase();
            // Application_Error rows (category 15) that match the filter
            Func<Expression<Func<Errors, bool>>, int> count = filter =>
            {
                using (var facade = new FacadeSecured())
                {
                    return facade.Context.ErrorsSet.Where(x => x.Category == 15).Count(filter);
                }
            };
            Expression<Func<Errors, bool>> viewStateError = x => x.SourceUrl == "Global.asax" && x.Value.Contains("Base-64");
            // Baselines taken before the requests, because earlier tests may already have logged
            // errors.
            var before = count(viewStateError);
            var logged = count(x => true);

            // a page view with the browser's request for a missing favicon logs nothing
            new SiteClient().Get("/realtylist.aspx");
            // The favicon request gets a 404, yet the total number of category 15 rows is
            // unchanged.
            Assert.Equal(404, new SiteClient().Get("/favicon.ico").Status);
            Assert.Equal(logged, count(x => true));

            // a postback whose form data was cut short
            var browser = new SiteClient().Get("/realtylist.aspx");
            var viewState = browser.Page.DocumentNode.SelectSingleNode("//input[@name='__VIEWSTATE']").GetAttributeValue("value", null);
            // Half of the view state plus "!", which is not a Base-64 character, makes decoding
            // fail on the server.
            browser.PostBack(browser.PostBackTarget("_LinkButton1"), new Dictionary<string, string> { { "__VIEWSTATE", viewState.Substring(0, viewState.Length / 2) + "!" } });

            // Exactly one new Application_Error row about Base-64 is written for the broken
            // postback.
            Assert.Equal(before + 1, count(viewStateError));
        }
    }
}
