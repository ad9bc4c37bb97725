using System;
using System.IO;
using System.Linq;
using MeltaNor.JalnoZo.vDataScraper.Business;
using MeltaNor.JalnoZo.vDataScraper.Business.Entities;
using MeltaNor.JalnoZo.vDataScraper.DataScraper;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.Enums;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.Settings;
using Xunit;

namespace vDataScraper.Tests
{
    /// <summary>
    /// The scraper against the stand-in portal of stubs/portal, which run.sh serves on 127.0.0.1:8090
    /// (the ServerSetting seeds of schema.sql point at it).
    /// </summary>
    public class ScraperTests
    {
        private const string Portal = "http://127.0.0.1:8090";

        public ScraperTests()
        {
            TestDatabase.Create();
        }

        /// <summary>
        /// Also used by SettingsSiteTests; Single throws unless exactly one seeded setting has the
        /// name.
        /// </summary>
        public static ServerSetting Server(string name)
        {
            using (var facade = new FacadeSecured())
            {
                return facade.GetFilters().Single(x => x.Name == name);
            }
        }

        /// <summary>
        /// Returns null when the server has no realty with that OwnId. The related entities are
        /// included so the asserts can read them after the facade is disposed.
        /// </summary>
        private static Realty Stored(int server, string ownId)
        {
            using (var facade = new FacadeSecured())
            {
                return facade.Context.RealtySet.Include("Contact").Include("Advertiser").Include("Address").Include("RealtyAttribute")
                    .SingleOrDefault(x => x.SourceServerId == server && x.OwnId == ownId);
            }
        }

        [Fact]
        public void AsyncScrapeOfEveryServerStoresRealtiesAndASecondRunUpdatesThem()
        {
            // Each of the three servers is scraped once, each run leaving one ServerResult row.
            foreach (var name in new[] { "sReality", "RealtyMix", "RealityPortal" })
            {
                new ManagerAsync(Server(name)).DoAction(WhatToRunEnum.GetAllProperties);
            }

            // Server IDs 1 to 3 are the sources of the three runs; the same five offers must come
            // out identically from each.
            for (int server = 1; server <= 3; server++)
            {
                var flat = Stored(server, "1001");
                Assert.Equal(new object[] { 1, 1, 4500000, "Kč", 1, "Vinohradská 10, Praha 2 - Vinohrady", 54, 6, 3, true, true },
                    new object[] { flat.TypeId, flat.OperationId, flat.PriceNum, flat.PriceCurrency, flat.PriceUnitId, flat.AddressText, flat.UsableArea, flat.FloorsNum, flat.FloorNum, flat.Elevator, flat.Cellar });
                // Assert.Subset requires every one of 4, 34, 39 and 47 to be among the flat's
                // stored attribute IDs; it may have others.
                Assert.Subset(flat.RealtyAttribute.Select(x => x.AttributeId).ToList().ToHashSet(), new[] { 4, 34, 39, 47 }.ToHashSet());
                // Both phone numbers are stored in one field, joined by a comma without spaces.
                Assert.Equal(new object[] { "Jana Nová", "jana.nova@rk-praha.example", "777123456,222333444", Portal + "/img/makler.svg" },
                    new object[] { flat.Contact.FirstName, flat.Contact.Email, flat.Contact.Telephone, flat.Contact.PhotoUrl });
                // A realty run stores its advertiser as "unknown" with only its id and URL; a
                // later advertiser run fills in the rest.
                Assert.Equal(new object[] { "unknown", "501", Portal + "/rk/rk-501.html" }, new object[] { flat.Advertiser.Name, flat.Advertiser.OwnId, flat.Advertiser.SourceUrl });
                Assert.Equal(new double?[] { 50.0755, 14.4378 }, new[] { flat.Address.UirLatitude, flat.Address.UirLongitude });

                var house = Stored(server, "1002");
                Assert.Equal(new object[] { 2, 2, 25000, 2, 450, 120, 20, true }, new object[] { house.TypeId, house.OperationId, house.PriceNum, house.PriceUnitId, house.LandArea, house.BuildUpArea, house.TerraceArea, house.Garage });
                var perSquareMetre = Stored(server, "1004");
                Assert.Equal(new object[] { 1, 2, 250, 6 }, new object[] { perSquareMetre.TypeId, perSquareMetre.OperationId, perSquareMetre.PriceNum, perSquareMetre.PriceUnitId });
                Assert.Equal(3, Stored(server, "1003").TypeId);
                // Offer 1005's price is not parsed, and each of the three runs logs a GetPrice
                // error for its page, hence the count of 3 below.
                Assert.Null(Stored(server, "1005").PriceNum);
            }

            // Picture URLs are stored comma-joined; server 3's pictures point at the local portal.
            Assert.StartsWith("http://img.sreality.cz/big/dyn/1001/1.jpg,", Stored(1, "1001").PictureUrls);
            Assert.Equal(Portal + "/img/byt.svg," + Portal + "/img/byt-2.svg", Stored(3, "1001").PictureUrls);
            Assert.Equal(13, Stored(2, "1002").RealtyAttribute.Select(x => x.AttributeId).Min());
            using (var facade = new FacadeSecured())
            {
                // The unmapped pair orientace/jih is recorded once per server.
                Assert.Equal(3, facade.Context.DictionaryErrorsSet.Count(x => x.DicKey == "orientace" && x.DicValue == "jih"));
                Assert.Equal(3, facade.Context.ErrorsSet.Count(x => x.Category == 1 && x.Value.StartsWith("Void GetPrice()") && x.SourceUrl.EndsWith("/1005.html")));
                var results = facade.Context.ServerResultSet.OrderBy(x => x.ID).ToList();
                // Each of the three runs found 5 detail URLs, inserted 5 realties, updated none
                // and saw 4 advertisers.
                Assert.All(results, x => Assert.Equal(new int?[] { 5, 5, 0, 5, 4, 1 }, new[] { x.AllDetailUrlCount, x.InsertedCount, x.UpdatedCount, x.RealtyCount, x.AdvertiserCount, x.WhichMethod }));
                // A finished run leaves no session rows behind.
                Assert.Equal(0, facade.Context.ActualSessionSet.Count());
            }

            // A second RealtyMix run updates its five realties instead of inserting them, so the
            // total stays at 15, five from each of three servers.
            new ManagerAsync(Server("RealtyMix")).DoAction(WhatToRunEnum.GetAllProperties);
            using (var facade = new FacadeSecured())
            {
                var second = facade.Context.ServerResultSet.OrderByDescending(x => x.ID).First();
                Assert.Equal(new int?[] { 0, 5, 5 }, new[] { second.InsertedCount, second.UpdatedCount, second.RealtyCount });
                Assert.Equal(15, facade.Context.RealtySet.Count());
            }
        }

        [Fact]
        public void AdvertisersAreScrapedAndTheUnknownOnesCompleted()
        {
            var mix = Server("RealtyMix");
            new ManagerAsync(mix).DoAction(WhatToRunEnum.GetAllProperties);
            // The uncomplete-advertisers run visits the advertisers stored as "unknown" and fills
            // in their details.
            new ManagerAsync(mix).DoAction(WhatToRunEnum.GetAllUncompleteAdvertisers);
            new ManagerAsync(Server("sReality")).DoAction(WhatToRunEnum.GetAllAdvertisers);
            new ManagerAsync(Server("RealityPortal")).DoAction(WhatToRunEnum.TestLookups);

            using (var facade = new FacadeSecured())
            {
                // The RealtyMix advertisers include a branch read from its agency's page.
                Assert.Equal(new[] { "RK Brno Sever", "RK Morava", "RK Praha Centrum", "RK Praha Centrum - pobočka Plzeň" },
                    facade.Context.AdvertiserSet.Where(x => x.SourceServerId == 2).Select(x => x.Name).OrderBy(x => x).ToList());
                Assert.Equal(new[] { "501", "503", "504" }, facade.Context.AdvertiserSet.Where(x => x.SourceServerId == 1).Select(x => x.OwnId).OrderBy(x => x).ToList());
                var praha = facade.Context.AdvertiserSet.Include("Address").Single(x => x.SourceServerId == 1 && x.OwnId == "501");
                Assert.Equal(new object[] { "224000111,603111222", "info@rk-praha.example", "http://www.rk-praha.example", Portal + "/img/logo.svg" },
                    new object[] { praha.Telephone, praha.Email, praha.WWW, praha.LogoUrl });
                Assert.Equal(new[] { "Vodičkova", "12 / 3", "11000", "Praha", "Nové Město" },
                    new[] { praha.Address.UirStreetName, praha.Address.UirStreetHouseNumber, praha.Address.UirZipCode, praha.Address.UirMunicipalityName, praha.Address.UirPartName });
                // The four runs left four ServerResult rows, read in ID order, each with its own
                // WhichMethod value.
                Assert.Equal(new int?[] { 1, 10, 2, 20 }, facade.Context.ServerResultSet.OrderBy(x => x.ID).Select(x => x.WhichMethod).ToList());
                // A new "unknown" advertiser points at the windows-1250 page for the run below.
                facade.Context.AdvertiserSet.Add(new Advertiser { Name = "unknown", OwnId = "505", SourceServerId = 2, SourceUrl = Portal + "/rk/rk-505.html" });
                facade.Context.SaveChanges();
            }

            // with no encoding set for the server, the page's own declaration (windows-1250) is read
            var setting = SettingsConstants.DeSerialize<ParseSetting>(mix.ParseSettingSerialized);
            // An empty Encoding leaves the choice of charset to the page.
            setting.Encoding = string.Empty;
            mix.ParseSettingSerialized = SettingsConstants.Serialize(setting);
            new ManagerAsync(mix).DoAction(WhatToRunEnum.GetAllUncompleteAdvertisers);
            using (var facade = new FacadeSecured())
            {
                // The Czech letters come out right only if the page's declared charset was used.
                Assert.Equal("RK Česká Lípa", facade.Context.AdvertiserSet.Single(x => x.OwnId == "505").Name);
            }
        }

        [Fact]
        public void SynchronousManagerResumesAnInterruptedRunFromItsSession()
        {
            var sReality = Server("sReality");
            using (var facade = new FacadeSecured())
            {
                // Saves session rows for two index pages: none for page 1 and three detail URLs
                // for page 2.
                facade.SaveIndexPagesUrl(new System.Collections.Generic.List<string>(), Portal + "/nabidky/strana-1.html", 1, 1);
                facade.SaveIndexPagesUrl(new[] { "prodej/byt/2+kk/praha/1001", "pronajem/dům/brno/1002", "prodej/pozemek/kolin/1003" }
                    .Select(x => Portal + "/nabidky/" + x + ".html").ToList(), Portal + "/nabidky/strana-2.html", 1, 1);
                // A ServerResult pointing at the session row at index 1 stands for a run that
                // stopped part way.
                var done = facade.GetActualSessionList(1)[1];
                facade.Context.ServerResultSet.Add(new ServerResult { SourceServerId = 1, CreateDate = DateTime.Now, ActualDetailUrlId = done.ID });
                facade.Context.SaveChanges();
            }

            new Manager(sReality).DoAction(WhatToRunEnum.GetAllProperties);

            using (var facade = new FacadeSecured())
            {
                // After resuming, 1001 is absent while 1002 to 1005 are stored, and the session
                // rows are cleared.
                Assert.Equal(new[] { "1002", "1003", "1004", "1005" }, facade.Context.RealtySet.Select(x => x.OwnId).OrderBy(x => x).ToList());
                Assert.Equal(0, facade.Context.ActualSessionSet.Count());
            }
        }

        [Fact]
        public void OnePropertyAndOneAdvertiserWithBranchesCanBeParsedForTest()
        {
            var manager = new Manager(Server("RealtyMix"));
            // Parses one detail page and returns its raw texts; type and operation both come from
            // the same heading, and the GPS text keeps its trailing comma.
            var detail = manager.GetPropertyDetailForTest(Portal + "/nabidky/pronajem/byt/3+1/ostrava/1004.html");
            Assert.Equal(new[] { "1004", "250 Kč za m²/měsíc", "Nádražní 20, Ostrava - Přívoz", "Reality - Pronájem byt, 3+1", "Reality - Pronájem byt, 3+1", "501", "x=18.2625,y=49.8475," },
                new[] { detail.OwnID, detail.Price, detail.Address, detail.Type, detail.Operation, detail.AdvertiserOwnId, detail.AdressMapGPS });
            Assert.Equal(new[] { "608999000" }, manager.GetPropertyDetailForTest(Portal + "/nabidky/prodej/byt/1+1/plzen/1005.html").Broker.Phones);

            // With true, the agency's branches are returned as SubItems.
            var agency = manager.GetClientDetailForTest(Portal + "/rk/rk-501.html", true);
            Assert.Equal(new[] { "224000111", "603111222" }, agency.Phones);
            Assert.Equal("Vodičkova 12/3, 110 00 Praha - Nové Město", agency.Address);
            var branch = Assert.Single(agency.SubItems);
            Assert.Equal(new[] { "502", "RK Praha Centrum - pobočka Plzeň", "plzen@rk-praha.example" }, new[] { branch.OwnID, branch.Name, branch.Email });

            // a windows-1250 page whose branch links are relative to its folder or to the site's root
            var lipa = manager.GetClientDetailForTest(Portal + "/rk/rk-505.html", true);
            Assert.Equal(new[] { "RK Česká Lípa", "Náměstí T. G. Masaryka 1, 470 01 Česká Lípa", Portal + "/img/logo.svg" }, new[] { lipa.Name, lipa.Address, lipa.LogoUrl });
            // The branch links, some relative to the page's folder and some to the site root, all
            // resolve to advertiser ids.
            Assert.Equal(new[] { "502", "503", "504" }, lipa.SubItems.Select(x => x.OwnID));
        }

        /// <summary>
        /// Starts an index pass from a given session and records the offers found instead of
        /// scraping them.
        /// </summary>
        private class ResumingManager : Manager
        {
            public readonly System.Collections.Generic.List<string> Found = new System.Collections.Generic.List<string>();

            public ResumingManager(ServerSetting setting) : base(setting)
            {
            }

            public void Resume(params string[] indexSession)
            {
                // The session entries are index page URLs under /nabidky/.
                SetIndexParserCollections(int.MaxValue, UrlListForEnum.Property, GetMoreStuffEnum.None, indexSession.Select(x => new ActualSession { Url = Portal + "/nabidky/" + x }).ToList());
            }

            protected override void IndexUrlResult(System.Collections.Generic.List<string> list, UrlListForEnum listFor, GetMoreStuffEnum moreStuff)
            {
                // Not calling the base method means detail pages are never fetched. The id is the
                // four characters before ".html": for ".../1004.html" the start index Length - 9
                // gives "1004".
                Found.AddRange(list.Select(x => x.Substring(x.Length - 9, 4)));
            }
        }

        [Fact]
        public void AResumeWithSeveralIndexPathsGoesOnWhereTheSessionEndsAndThenRunsTheLaterPathsFromTheirStart()
        {
            var server = Server("sReality");
            var setting = SettingsConstants.DeSerialize<ParseSetting>(server.ParseSettingSerialized);
            var first = setting.Property.IndexPaths[0];
            // With range 1-2 the first path covers strana-1 and strana-2; the added second path is
            // a single filtered page.
            first.Path = Portal + "/nabidky/strana-{0}.html";
            first.ParamRange = "1-2";
            setting.Property.IndexPaths.Add(new ParseSettingPath { Path = Portal + "/nabidky/strana-1.html?typ=byt", XPath = first.XPath, NextXPath = first.NextXPath });
            server.ParseSettingSerialized = SettingsConstants.Serialize(setting);

            // both paths of the first collection were started, the second collection not yet
            var manager = new ResumingManager(server);
            // The session ends at strana-2, so the first path resumes there and yields 1004 and
            // 1005. The second path then runs from its start and yields 1001 to 1005.
            manager.Resume("strana-1.html", "strana-2.html");

            Assert.Equal(new[] { "1004", "1005", "1001", "1002", "1003", "1004", "1005" }, manager.Found);
        }

        [Fact]
        public void AnUnreachableIndexPageIsRecordedAndTheRunEnds()
        {
            var broken = Server("RealityPortal");
            var setting = SettingsConstants.DeSerialize<ParseSetting>(broken.ParseSettingSerialized);
            // The index pages of this path do not exist, so every request to them returns 404.
            setting.Property.IndexPaths[0].Path = Portal + "/nabidky/chybi-{0}.html";
            broken.ParseSettingSerialized = SettingsConstants.Serialize(setting);

            new ManagerAsync(broken).DoAction(WhatToRunEnum.GetAllProperties);

            using (var facade = new FacadeSecured())
            {
                // Both missing index pages are logged as GetStream errors mentioning 404, in
                // request order.
                Assert.Equal(new[] { Portal + "/nabidky/chybi-1.html", Portal + "/nabidky/chybi-2.html" },
                    facade.Context.ErrorsSet.Where(x => x.Value.StartsWith("GetStream; ") && x.Value.Contains("404")).Select(x => x.SourceUrl).ToList());
                // The run still writes its ServerResult, with nothing inserted.
                Assert.Equal(0, facade.Context.ServerResultSet.Single().InsertedCount);
            }
        }

        [Fact]
        public void ParseSettingFileRoundTripIsPreferredByTheManager()
        {
            var directory = Directory.GetCurrentDirectory();
            // The setting file is written to and read from the current directory under the server
            // name, so the test moves to the temp folder.
            Directory.SetCurrentDirectory(Path.GetTempPath());
            try
            {
                var server = Server("RealtyMix");
                var setting = SettingsConstants.DeSerialize<ParseSetting>(server.ParseSettingSerialized);
                setting.CountToParse = 2;
                Assert.True(setting.SaveSettingToFile());

                var loaded = new ParseSetting();
                loaded.LoadSettingFromFile("RealtyMix");
                Assert.Equal(SettingsConstants.Serialize(setting), SettingsConstants.Serialize(loaded));
                // A Manager built for the server takes CountToParse from the saved file rather
                // than from the database setting.
                Assert.Equal(2, new Manager(server).ParseSetting.CountToParse);
                // A default ParseSetting cannot be saved and returns false.
                Assert.False(new ParseSetting().SaveSettingToFile());
            }
            finally
            {
                // Removes the file and restores the directory even when an assert fails.
                File.Delete("RealtyMix");
                Directory.SetCurrentDirectory(directory);
            }
        }
    }
}
