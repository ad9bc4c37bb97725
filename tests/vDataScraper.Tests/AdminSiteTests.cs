/*
 * Drives the running admin site through a SiteClient browser and checks the results in the site's
 * database through FacadeSecured, calling site.UseSiteDatabase before each such read. One test
 * covers the login gate of the secured pages. One starts, pauses, resumes and stops scrapes from
 * the control panel and checks what each step leaves behind. One filters and pages the parse-error
 * list. States, Click and Refresh find control-panel rows by the trimmed text of their first cell,
 * so server names there must be unique.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using MeltaNor.JalnoZo.vDataScraper.Business;
using MeltaNor.JalnoZo.vDataScraper.Business.Entities;
using Xunit;

namespace vDataScraper.Tests
{
    /// <summary>
    /// The "site" collection hands this class the shared SiteFixture through the constructor.
    /// </summary>
    [Collection("site")]
    public class AdminSiteTests
    {
        private readonly SiteFixture site;

        public AdminSiteTests(SiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public void OnlyTheSignedInAdminReachesTheSecuredPages()
        {
            var browser = new SiteClient().Get("/Secured/ParsedError.aspx");
            // An anonymous request is redirected to the login page with the requested path as
            // ReturnUrl, its slashes encoded as lower-case %2f.
            Assert.Equal("/Account/Login.aspx?ReturnUrl=%2fSecured%2fParsedError.aspx", browser.Url.PathAndQuery);

            // A sign-in with "wrong" stays on the login page and shows the bad-credentials message
            // inside main.
            browser.SignIn("wrong");
            Assert.Equal("/Account/Login.aspx", browser.Url.AbsolutePath);
            Assert.Contains("Nesprávné jméno nebo heslo.", browser.Text("//main"));

            // The default sign-in lands on the secured start page with "(admin)" in the
            // navigation. After that, the page that redirected before is served directly.
            browser.SignIn();
            Assert.Equal("/Secured/Default.aspx", browser.Url.AbsolutePath);
            Assert.Equal("(admin)", browser.Text("//nav/span"));
            Assert.Equal("/Secured/ParsedError.aspx", browser.Get("/Secured/ParsedError.aspx").Url.AbsolutePath);
        }

        /// <summary>
        /// Maps each server row of the servers table to its state cell, keyed by its first cell.
        /// Only rows with td cells count, so the header is skipped. ToDictionary throws if two rows
        /// share a name.
        /// </summary>
        private static Dictionary<string, string> States(SiteClient browser)
        {
            return browser.Page.DocumentNode.SelectNodes("//table[@class='servers']//tr[td]")
                .ToDictionary(x => x.SelectSingleNode("td[1]").InnerText.Trim(), x => x.SelectSingleNode("td[@class='state']").InnerText.Trim());
        }

        /// <summary>
        /// Single throws unless exactly one row has that server name. The post-back target is the
        /// name attribute of the button in that row whose value matches the caption.
        /// </summary>
        private static SiteClient Click(SiteClient browser, string server, string button)
        {
            var row = browser.Page.DocumentNode.SelectNodes("//table[@class='servers']//tr[td]").Single(x => x.SelectSingleNode("td[1]").InnerText.Trim() == server);
            return browser.PostBack(row.SelectSingleNode(".//input[@value='" + button + "']").GetAttributeValue("name", null), null, true);
        }

        /// <summary>
        /// Sleeps first so the background scrape can progress, then posts the refresh button to
        /// re-render the states and the outcome text.
        /// </summary>
        private static SiteClient Refresh(SiteClient browser, int seconds)
        {
            Thread.Sleep(seconds * 1000);
            return browser.PostBack(browser.NameOf("_btnRefresh"), null, true);
        }

        [Fact]
        public void AScrapeIsStartedWatchedPausedResumedAndStoppedFromTheControlPanel()
        {
            site.UseSiteDatabase();
            using (var facade = new FacadeSecured())
            {
                var mix = facade.GetFilters().Single(x => x.Name == "RealtyMix");
                // Copies RealtyMix's parse settings under server 9, moving its address from port
                // 8090 to 8091, so this scrape talks to a different local server than RealtyMix
                // does.
                facade.Context.ServerSettingSet.Add(new ServerSetting { Name = "SlowPortal", SourceServerId = 9, ParseSettingSerialized = mix.ParseSettingSerialized.Replace("127.0.0.1:8090", "127.0.0.1:8091") });
                facade.Context.SaveChanges();
            }

            // The try/finally is the body of the using, so the portal is still up while the
            // finally stops every run.
            using (var portal = new SlowPortal(3000))
            try
            {
                var browser = new SiteClient().SignIn();
                Assert.Contains("arrayToDataTable([['x', 'Nemovitostí', 'Čas', 'Upraveno', 'Vloženo', 'Chyb'],", browser.Html);
                Assert.Equal("Stopped", States(browser)["SlowPortal"]);

                // After Spustit the row shows Running at once. Eight seconds later the outcome
                // text reports a live thread working in GetAllProperties.
                Click(browser, "SlowPortal", "Spustit");
                Assert.Equal("Running", States(browser)["SlowPortal"]);
                Refresh(browser, 8);
                Assert.Contains("name: SlowPortal, is thread alive: True", browser.Text("//div[@class='outcome']"));
                Assert.Contains("actualMethod: GetAllProperties, sendSignal: Running", browser.Text("//div[@class='outcome']"));

                // After Pozastavit the row reads Paused. The realty count for server 9 then stays
                // the same over a further three seconds, so a paused run inserts nothing.
                Click(browser, "SlowPortal", "Pozastavit");
                Refresh(browser, 3);
                Assert.Equal("Paused", States(browser)["SlowPortal"]);
                var pausedAt = Inserted(9);
                Refresh(browser, 3);
                Assert.Equal(pausedAt, Inserted(9));

                Click(browser, "SlowPortal", "Spustit");
                Assert.Equal("Running", States(browser)["SlowPortal"]);
                // stop while the run waits for its next page: a second after the portal was asked for it
                var requests = portal.Requests;
                // Waits at most 10 seconds (100 × 100 ms) for the request counter to move, and
                // goes on even if it never does.
                for (int i = 0; i < 100 && portal.Requests == requests; i++)
                {
                    Thread.Sleep(100);
                }
                Thread.Sleep(1000);
                requests = portal.Requests;
                // The request count is sampled right before Zastavit. Unchanged counts four
                // seconds later show that the stop ends both inserting and requesting, before all
                // 5 realties are saved.
                Click(browser, "SlowPortal", "Zastavit");
                Assert.Equal("Stopped", States(browser)["SlowPortal"]);
                Assert.Equal("threads 0", browser.Text("//div[@class='outcome']"));
                var stoppedAt = Inserted(9);
                Thread.Sleep(4000);
                Assert.Equal(stoppedAt, Inserted(9));
                Assert.True(stoppedAt < 5, stoppedAt + " of the 5 realties saved");
                Assert.Equal(requests, portal.Requests);
                using (var facade = new FacadeSecured())
                {
                    // The newest result row for server 9 records the abort with the same inserted
                    // count as the Realty table and no current detail URL. No ActualSession rows
                    // remain for the server.
                    var result = facade.Context.ServerResultSet.Where(x => x.SourceServerId == 9).OrderByDescending(x => x.ID).First();
                    Assert.StartsWith("Aborted ; ", result.Message);
                    Assert.Equal(stoppedAt, result.InsertedCount);
                    Assert.Null(result.ActualDetailUrlId);
                    Assert.Equal(0, facade.Context.ActualSessionSet.Count(x => x.SourceServerId == 9));
                }
                using (var facade = new FacadeSecured())
                {
                    // Attributes are deleted before the realties they belong to. Server 9's
                    // setting goes too, so the play-all below runs only the servers the site
                    // database held before.
                    facade.Context.Database.ExecuteSqlCommand("DELETE FROM RealtyAttribute WHERE RealtyId IN (SELECT ID FROM Realty WHERE SourceServerId = 9); " +
                        "DELETE FROM Realty WHERE SourceServerId = 9; DELETE FROM ServerSetting WHERE SourceServerId = 9");
                }

                var before = ResultCount();
                // Play-all runs with operation 1 selected. The loop refreshes once a second, at
                // most 30 times, until every row reads Stopped, and exactly three new WhichMethod
                // 1 results must then exist.
                browser.PostBack(browser.PostBackTarget("_lbPlayAll"), new Dictionary<string, string> { { browser.NameOf("_ddlOperationMain"), "1" } });
                for (int i = 0; i < 30 && States(browser).Values.Any(x => x != "Stopped"); i++)
                {
                    Refresh(browser, 1);
                }
                Assert.Equal(before + 3, ResultCount());

                // a server whose run has ended on its own is started again
                Click(browser, "RealtyMix", "Spustit");
                Assert.Equal("Running", States(browser)["RealtyMix"]);
                for (int i = 0; i < 30 && States(browser)["RealtyMix"] != "Stopped"; i++)
                {
                    Refresh(browser, 1);
                }
                // One more WhichMethod 1 result shows the restarted run finished. The public
                // realty list then reports "10 z 15 nabídek".
                Assert.Equal(before + 4, ResultCount());
                Assert.Equal("10 z 15 nabídek", browser.Get("/realtylist.aspx").Text("//div[@class='count']"));
            }
            finally
            {
                // a paused run left behind would keep its threads suspended for the other tests
                var browser = new SiteClient().SignIn();
                // The try block's browser is out of scope here, so a new one signs in before
                // stopping every run.
                browser.PostBack(browser.PostBackTarget("_lbStopAll"));
            }
        }

        /// <summary>
        /// Counts the Realty rows stored for one server.
        /// </summary>
        private int? Inserted(int server)
        {
            site.UseSiteDatabase();
            using (var facade = new FacadeSecured())
            {
                return facade.Context.RealtySet.Count(x => x.SourceServerId == server);
            }
        }

        /// <summary>
        /// Counts WhichMethod 1 results over all servers, which is how the play-all and restart
        /// steps measure finished runs.
        /// </summary>
        private int ResultCount()
        {
            site.UseSiteDatabase();
            using (var facade = new FacadeSecured())
            {
                return facade.Context.ServerResultSet.Count(x => x.WhichMethod == 1);
            }
        }

        [Fact]
        public void ParseErrorsAreFilteredPagedAndCounted()
        {
            site.UseSiteDatabase();
            int all, parser;
            using (var facade = new FacadeSecured())
            {
                // Twenty-five category 10 errors on server 2, with error i dated i seconds back,
                // so "timeout 1" is the newest.
                facade.Context.ErrorsSet.AddRange(Enumerable.Range(1, 25).Select(i => new Errors { Category = 10, SourceServerId = 2, CreateDate = DateTime.Now.AddSeconds(-i), Value = "GetStream; timeout " + i }));
                facade.Context.SaveChanges();
                // The totals are read after the insert, so they include whatever errors the site
                // database already held.
                all = facade.Context.ErrorsSet.Count();
                parser = facade.Context.ErrorsSet.Count(x => x.Category == 1);
            }
            Func<SiteClient, string> count = b => b.Text("//span[contains(@id,'lCount')]");
            Func<SiteClient, List<string>> errors = b => b.Texts("//table[@class='errors']//td[@class='error']");

            var browser = new SiteClient().SignIn().Get("/Secured/ParsedError.aspx");
            Assert.Equal("Aktuální filtr má " + all + " položek.", count(browser));
            // Twenty rows on the first page show the page size.
            Assert.Equal(20, errors(browser).Count);

            browser.PostBack(browser.NameOf("_btnFilter"), new Dictionary<string, string> { { browser.NameOf("_ddlErrorType"), "1" } }, true);
            Assert.Equal("Aktuální filtr má " + parser + " položek.", count(browser));
            // Once the type filter is 1, every row's second cell reads Parser.
            Assert.Equal(new[] { "Parser" }, browser.Texts("//table[@class='errors']//tr/td[2]").Distinct());

            browser.PostBack(browser.NameOf("_btnFilter"), new Dictionary<string, string>
            {
                { browser.NameOf("_ddlErrorType"), "10" }, { browser.NameOf("_ddlServers"), "2" }, { browser.NameOf("_tbFulltext"), "timeout" },
            }, true);
            Assert.Equal("Aktuální filtr má 25 položek.", count(browser));
            // Filtered by category 10, server 2 and the text "timeout", the first page lists
            // timeout 1 to 20, newest first.
            Assert.Equal(Enumerable.Range(1, 20).Select(i => "GetStream; timeout " + i), errors(browser));
            browser.PostBack(browser.PostBackTarget("//div[@class='pager']//a[.='2']"));
            // Page 2 holds the remaining five, and the count still reflects the filter after the
            // pager post-back.
            Assert.Equal(Enumerable.Range(21, 5).Select(i => "GetStream; timeout " + i), errors(browser));
            Assert.Equal("Aktuální filtr má 25 položek.", count(browser));
        }
    }
}
