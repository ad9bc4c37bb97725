/*
 * Each test starts on a new database from TestDatabase.Create and checks FacadeSecured methods
 * against rows added directly through its Context. The tests cover error filtering, counting and
 * grouping, and the bookkeeping a scrape keeps: sessions, results, settings and dictionary
 * problems. The last test covers update-or-insert of realties and advertisers across separate
 * facade instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeltaNor.JalnoZo.vDataScraper.Business;
using MeltaNor.JalnoZo.vDataScraper.Business.Entities;
using Xunit;

namespace vDataScraper.Tests
{
    public class FacadeSecuredTests
    {
        public FacadeSecuredTests()
        {
            TestDatabase.Create();
        }

        [Fact]
        public void ErrorsAreFilteredPagedCountedAndGrouped()
        {
            using (var facade = new FacadeSecured())
            {
                facade.Context.ErrorsSet.AddRange(new[]
                {
                    new Errors { Value = "GetStream; timeout", Category = 10, SourceServerId = 1, CreateDate = DateTime.Now.AddMinutes(-3) },
                    new Errors { Value = "Parser; no price", Category = 1, SourceServerId = 1, CreateDate = DateTime.Now.AddMinutes(-2) },
                    new Errors { Value = "Parser; no type", Category = 1, SourceServerId = 2, CreateDate = DateTime.Now.AddMinutes(-1) },
                });
                facade.Context.SaveChanges();

                // Each full-text query matches one row, and Reverse turns the concatenated
                // price-then-type into type-then-price.
                Assert.Equal(new[] { "Parser; no type", "Parser; no price" }, facade.GetErrors("price", 0, 0, 0, 0).Concat(facade.GetErrors("type", 0, 0, 0, 0)).Select(x => x.Value).Reverse());
                // These counts show that the second argument filters by category and the third by
                // server, with 0 meaning no filter. Category 1 has two rows, server 1 has two, and
                // category 1 on server 2 has one.
                Assert.Equal(2, facade.GetErrorsCount(string.Empty, 1, 0));
                Assert.Equal(2, facade.GetErrorsCount(string.Empty, 0, 1));
                Assert.Equal(1, facade.GetErrorsCount("Parser", 1, 2));
                // With the last two arguments at 1, only the middle row by creation time, "no
                // price", comes back.
                Assert.Equal(new[] { "Parser; no price" }, facade.GetErrors(string.Empty, 0, 0, 1, 1).Select(x => x.Value));
                // The group keys match the text before "; " in each Value: two Parser errors and
                // one GetStream.
                var groups = facade.GetErrorsGrouped(string.Empty, 0, 0, 0, 0).ToDictionary(x => x.Key, x => x.Count());
                Assert.Equal(new Dictionary<string, int> { { "Parser", 2 }, { "GetStream", 1 } }, groups);
            }
        }

        [Fact]
        public void ScrapeBookkeepingKeepsSessionsResultsSettingsAndDictionaryProblems()
        {
            using (var facade = new FacadeSecured())
            {
                // Saves the two detail URLs and the index URL as sessions of server 3. The detail
                // rows carry WhosUrl 1, while the index row has none and IsIndexUrl true.
                Assert.True(facade.SaveIndexPagesUrl(new List<string> { "http://x/1", "http://x/2" }, "http://x/index?p=2", 3, 1));
                var sessions = facade.GetActualSessionList(3);
                Assert.Equal(new[] { "http://x/1", "http://x/2", "http://x/index?p=2" }, sessions.Select(x => x.Url));
                Assert.Equal(new int?[] { 1, 1, null }, sessions.Select(x => x.WhosUrl));
                Assert.Equal(new[] { false, false, true }, sessions.Select(x => x.IsIndexUrl));
                // Passing the first session's ID as well narrows the list to two rows. Server 4
                // has no sessions.
                Assert.Equal(2, facade.GetActualSessionList(3, sessions[0].ID).Count);
                Assert.Empty(facade.GetActualSessionList(4));

                facade.Context.ServerResultSet.AddRange(new[]
                {
                    new ServerResult { SourceServerId = 1, CreateDate = DateTime.Now, Message = "first" },
                    new ServerResult { SourceServerId = 2, CreateDate = DateTime.Now, Message = "other" },
                    new ServerResult { SourceServerId = 1, CreateDate = DateTime.Now, Message = "second" },
                    new ServerResult { SourceServerId = 2, CreateDate = DateTime.Now.AddDays(-2), Message = "old" },
                });
                facade.Context.ServerSettingSet.AddRange(new[]
                {
                    new ServerSetting { Name = "A", SourceServerId = 11, ParseSettingSerialized = "old" },
                    new ServerSetting { Name = "B", SourceServerId = 12, ParseSettingSerialized = "only" },
                    new ServerSetting { Name = "A", SourceServerId = 11, ParseSettingSerialized = "new" },
                });
                facade.Context.DictionaryErrorsSet.AddRange(new[] { new DictionaryErrors { DicKey = "a", DicValue = "1" }, new DictionaryErrors { DicKey = "b", DicValue = "2" } });
                facade.Context.SaveChanges();

                // For server 1 the last result is the one inserted last ("second"); for server 2
                // it is "other", not the two-day-old row. GetSecondToLastResults finds "first" for
                // server 1 but null for server 2, whose only other row is the two-day-old one.
                Assert.Equal(new[] { "second", "other" }, facade.GetLastResults().OrderBy(x => x.SourceServerId).Select(x => x.Message));
                Assert.Equal("first", facade.GetSecondToLastResults(1).Message);
                Assert.Null(facade.GetSecondToLastResults(2));
                // Name.Length == 1 keeps only the settings added here. Of the two server-11 rows,
                // only the later "new" is returned, by either overload.
                Assert.Equal(new[] { "new", "only" }, facade.GetFilters().Where(x => x.Name.Length == 1).OrderBy(x => x.SourceServerId).Select(x => x.ParseSettingSerialized));
                Assert.Equal("new", facade.GetFilters(11).Single().ParseSettingSerialized);
                // Both dictionary problems are counted and listed, a then b.
                Assert.Equal(2, facade.GetDicProblemCount());
                Assert.Equal(new[] { "a", "b" }, facade.GetDicProblem().Select(x => x.DicKey));
            }
        }

        [Fact]
        public void CreateOrUpdateKeepsOneRowPerOwnIdAndServer()
        {
            // The contact is saved first so every realty can refer to an existing ContactId.
            long contactId;
            using (var facade = new FacadeSecured())
            {
                var contact = new Contact { FirstName = "Jana", ModifyDate = DateTime.Now };
                facade.Context.ContactSet.Add(contact);
                facade.Context.SaveChanges();
                contactId = contact.ID;

                // The same OwnId on servers 1 and 2 gives two separate rows.
                Assert.True(facade.CreateOrUpdateRealty(new Realty { OwnId = "7", SourceServerId = 1, ContactId = contactId, PriceNum = 100 }));
                Assert.True(facade.CreateOrUpdateRealty(new Realty { OwnId = "7", SourceServerId = 2, ContactId = contactId, PriceNum = 300 }));
                Assert.True(facade.CreateOrUpdateAdvertiser(new Advertiser { OwnId = "9", SourceServerId = 1, Name = "RK" }));
            }

            using (var facade = new FacadeSecured())
            {
                // A new facade with the same OwnId and server updates the price from 100 to 200.
                // The repeated advertiser leaves the stored name "RK" unchanged, yet the call
                // still reports true.
                Assert.True(facade.CreateOrUpdateRealty(new Realty { OwnId = "7", SourceServerId = 1, ContactId = contactId, PriceNum = 200 }));
                Assert.True(facade.CreateOrUpdateAdvertiser(new Advertiser { OwnId = "9", SourceServerId = 1, Name = "RK again" }));
            }

            using (var facade = new FacadeSecured())
            {
                // One realty per server remains, ordered by server: 200, then 300.
                Assert.Equal(new int?[] { 200, 300 }, facade.Context.RealtySet.OrderBy(x => x.SourceServerId).Select(x => x.PriceNum).ToList());
                Assert.Equal(new[] { "RK" }, facade.Context.AdvertiserSet.Select(x => x.Name).ToList());
            }
        }
    }
}
