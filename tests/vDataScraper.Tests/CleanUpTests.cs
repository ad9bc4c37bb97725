/*
 * Each test gets a new database from TestDatabase.Create in the constructor, seeds rows through
 * FacadeSecured.Context, runs CleanUp methods and reads the outcome back with a new facade. The
 * first test runs the three unchecked-data deletions for server 1 and then for all servers. The
 * second checks that FirstDegreeDuplicates links realties sharing an AdvertiserContractId across
 * servers, together with their contacts and advertisers, or records a CleanUp error when the pair
 * differs.
 */
using System;
using System.Data.Entity;
using System.Linq;
using MeltaNor.JalnoZo.vDataScraper.Business;
using MeltaNor.JalnoZo.vDataScraper.Business.Entities;
using MeltaNor.JalnoZo.vDataScraper.Business.Enums;
using MeltaNor.JalnoZo.vDataScraper.Business.Helpers;
using Xunit;

namespace vDataScraper.Tests
{
    public class CleanUpTests
    {
        public CleanUpTests()
        {
            TestDatabase.Create();
        }

        private static Realty Realty(int server, int checkedDaysAgo, string contractId = null, string description = "Byt", Contact contact = null)
        {
            return new Realty
            {
                SourceServerId = server, OwnId = Guid.NewGuid().ToString(), RealtyProcess = (int)RealtyProcess.NotPublished, AdvertiserContractId = contractId,
                Description = description, CheckedDate = DateTime.Now.AddDays(-checkedDaysAgo), ModifyDate = DateTime.Now, SourceUrl = "http://s" + server,
                Contact = contact ?? new Contact { FirstName = "Jana", Email = "jana@rk.cz", Telephone = "777111222", ModifyDate = DateTime.Now },
            };
        }

        [Fact]
        public void UncheckedRealtiesAreArchivedAndStaleAdvertisersAndBrokersDeleted()
        {
            using (var facade = new FacadeSecured())
            {
                facade.Context.RealtySet.AddRange(new[] { Realty(1, 20), Realty(1, 2), Realty(2, 20) });
                facade.Context.AdvertiserSet.AddRange(new[]
                {
                    new Advertiser { Name = "old1", SourceServerId = 1, ModifyDate = DateTime.Now.AddDays(-40) },
                    new Advertiser { Name = "new1", SourceServerId = 1, ModifyDate = DateTime.Now.AddDays(-10) },
                    new Advertiser { Name = "old2", SourceServerId = 2, ModifyDate = DateTime.Now.AddDays(-40) },
                });
                facade.Context.ContactSet.Add(new Contact { FirstName = "old", SourceServerId = 2, ModifyDate = DateTime.Now.AddDays(-40) });
                facade.Context.SaveChanges();
            }

            // For server 1 only, the realty checked 20 days ago moves to RealtyProcess 50 while
            // the 2-day-old one keeps 20. Of the advertisers only old1 (40 days) is deleted.
            // Server 2's rows all stay, so four contacts remain.
            CleanUp.DeleteAllUncheckedRealty(1);
            CleanUp.DeleteAllUncheckedAdvertisers(1);
            CleanUp.DeleteAllUncheckedBrokers(1);
            using (var facade = new FacadeSecured())
            {
                Assert.Equal(new int?[] { 50, 20, 20 }, facade.Context.RealtySet.OrderBy(x => x.ID).Select(x => x.RealtyProcess).ToList());
                Assert.Equal(new[] { "new1", "old2" }, facade.Context.AdvertiserSet.Select(x => x.Name).ToList());
                Assert.Equal(4, facade.Context.ContactSet.Count());
            }

            // Without a server argument every server is cleaned: the server-2 realty is archived
            // and old2 and the "old" contact are deleted. The rows kept place the realty cutoff
            // between 2 and 20 days and the advertiser cutoff between 10 and 40 days.
            CleanUp.DeleteAllUncheckedRealty();
            CleanUp.DeleteAllUncheckedAdvertisers();
            CleanUp.DeleteAllUncheckedBrokers();
            using (var facade = new FacadeSecured())
            {
                Assert.Equal(new int?[] { 50, 20, 50 }, facade.Context.RealtySet.OrderBy(x => x.ID).Select(x => x.RealtyProcess).ToList());
                Assert.Equal(new[] { "new1" }, facade.Context.AdvertiserSet.Select(x => x.Name).ToList());
                Assert.Equal(3, facade.Context.ContactSet.Count());
            }
        }

        /// <summary>
        /// Sets the advertiser and returns the realty, so it fits inside the array initializer.
        /// </summary>
        private static Realty WithAdvertiser(Realty realty, Advertiser advertiser)
        {
            realty.Advertiser = advertiser;
            return realty;
        }

        [Fact]
        public void SameContractIdOnAnotherServerIsAssociatedOrReported()
        {
            using (var facade = new FacadeSecured())
            {
                // the K4 pair's broker has no e-mail and its agency no e-mail or telephone
                Func<Contact> broker = () => new Contact { FirstName = "Petr", Telephone = "777333444", ModifyDate = DateTime.Now };
                // K1 pairs identical listings and K2 differs only in Description. K3 exists on one
                // server only. K4's advertisers differ in name case and in telephone.
                facade.Context.RealtySet.AddRange(new[]
                {
                    Realty(1, 0, "K1"), Realty(2, 0, "K1"),
                    Realty(1, 0, "K2", "Byt 2+kk"), Realty(2, 0, "K2", "Byt 3+1"),
                    Realty(1, 0, "K3"),
                    WithAdvertiser(Realty(1, 0, "K4", contact: broker()), new Advertiser { Name = "RK Dům", SourceServerId = 1 }),
                    WithAdvertiser(Realty(2, 0, "K4", contact: broker()), new Advertiser { Name = "rk dům", SourceServerId = 2, Telephone = "777333444" }),
                });
                facade.Context.SaveChanges();
            }

            CleanUp.FirstDegreeDuplicates(1);

            using (var facade = new FacadeSecured())
            {
                // Six association rows result, two each of object types 1, 2 and 3.
                Assert.Equal(new int?[] { 1, 1, 2, 2, 3, 3 }, facade.Context.ObjectAssociationSet.Select(x => x.ObjectTypeEnum).OrderBy(x => x).ToList());
                // ToList runs the query first, so GroupBy groups in memory. For K1 and K4, both
                // realties share one association, and so do their contacts.
                foreach (var pair in facade.Context.RealtySet.Include(x => x.Contact).Where(x => x.AdvertiserContractId == "K1" || x.AdvertiserContractId == "K4").ToList().GroupBy(x => x.AdvertiserContractId))
                {
                    Assert.NotNull(pair.First().ObjectAssociationId);
                    Assert.Equal(pair.First().ObjectAssociationId, pair.Last().ObjectAssociationId);
                    Assert.NotNull(pair.First().Contact.ObjectAssociationId);
                    Assert.Equal(pair.First().Contact.ObjectAssociationId, pair.Last().Contact.ObjectAssociationId);
                }
                // Both K4 advertisers are associated, although their names differ in case and only
                // one has a telephone.
                Assert.Equal(2, facade.Context.AdvertiserSet.Count(x => x.ObjectAssociationId != null));
                // The K2 mismatch is the only error, and its SourceUrl joins both realties' URLs
                // with a comma. K3 leaves neither an association nor an error.
                var error = facade.Context.ErrorsSet.Single();
                Assert.Equal((int)ErrorTypeEnum.CleanUp, error.Category);
                Assert.StartsWith("Stejný contractId; (K2), ale něco nesedí-nemovitost:False", error.Value);
                Assert.Equal("http://s1,http://s2", error.SourceUrl);
            }
        }
    }
}
