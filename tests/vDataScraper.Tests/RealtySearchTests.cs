/*
 * One fixture per class seeds a new database and keeps the IDs of its rows: five realties on
 * server 1, two contacts, two advertisers and one address. The tests query it through
 * Facade.GetProperties and GetPropertiesCount with RealtySearchObject filters, orders and paging,
 * and compare the IDs returned. The rows differ just enough for each filter: prices 30,000 to
 * 5,000,000, ages 0 to 40 days, types 1 to 3 and one attribute each.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeltaNor.JalnoZo.vDataScraper.Business;
using MeltaNor.JalnoZo.vDataScraper.Business.Entities;
using MeltaNor.JalnoZo.vDataScraper.Business.Enums;
using Xunit;

namespace vDataScraper.Tests
{
    public class RealtySearchFixture
    {
        /// <summary>
        /// IDs are read after SaveChanges, so tests refer to rows by role instead of by value.
        /// </summary>
        public long FlatVinohrady, HouseBrno, FlatKarlin, Land, SimilarFlat, Advertiser1, Contact1;

        public RealtySearchFixture()
        {
            TestDatabase.Create();
            using (var facade = new FacadeSecured())
            {
                var c1 = new Contact { FirstName = "Jana Nová", ModifyDate = DateTime.Now };
                var c2 = new Contact { FirstName = "Petr Malý", ModifyDate = DateTime.Now };
                var a1 = new Advertiser { Name = "RK Praha", OwnId = "1", SourceServerId = 1 };
                var a2 = new Advertiser { Name = "RK Brno", OwnId = "2", SourceServerId = 1 };
                var address = new Address { UirStreetName = "Vinohradská", UirMunicipalityName = "Praha", UirPartName = "Vinohrady", CountryCode = "CZ" };
                var realties = new[]
                {
                    Realty("1", 1, 1, 2000000, "Vinohradská Praha-Vinohrady", c1, a1, 0, 4, address),
                    Realty("2", 2, 2, 30000, "Masarykova, Brno", c2, a2, 10, 13, null),
                    Realty("3", 1, 1, 5000000, "Sokolovská, Praha-Karlín", c1, a1, 40, 6, null),
                    Realty("4", 3, 1, 900000, "Kolín", c2, null, 1, 22, null),
                    Realty("5", 1, 1, 2100000, "Vinohradská Praha-Vinohrady", c2, a2, 2, 4, null),
                };
                facade.Context.RealtySet.AddRange(realties);
                facade.Context.SaveChanges();
                FlatVinohrady = realties[0].ID; HouseBrno = realties[1].ID; FlatKarlin = realties[2].ID; Land = realties[3].ID; SimilarFlat = realties[4].ID;
                Advertiser1 = a1.ID; Contact1 = c1.ID;
            }
        }

        /// <summary>
        /// Every realty is on server 1 in Kč with PriceUnitId 1, created and modified daysOld days
        /// back, checked now, and carries a single attribute.
        /// </summary>
        private static Realty Realty(string ownId, int type, int operation, int price, string addressText, Contact contact, Advertiser advertiser, int daysOld, int attribute, Address address)
        {
            var realty = new Realty
            {
                OwnId = ownId, SourceServerId = 1, TypeId = type, OperationId = operation, PriceNum = price, PriceUnitId = 1, PriceCurrency = "Kč",
                AddressText = addressText, Contact = contact, Advertiser = advertiser, Address = address, Caption = "Nabídka " + ownId,
                ModifyDate = DateTime.Now.AddDays(-daysOld), CreateDate = DateTime.Now.AddDays(-daysOld), CheckedDate = DateTime.Now,
            };
            realty.RealtyAttribute.Add(new RealtyAttribute { AttributeId = attribute });
            return realty;
        }
    }

    public class RealtySearchTests : IClassFixture<RealtySearchFixture>
    {
        private readonly RealtySearchFixture data;

        public RealtySearchTests(RealtySearchFixture data)
        {
            this.data = data;
        }

        /// <summary>
        /// Returns IDs in the order the query gives them, and checks that the total count is never
        /// below the page's length.
        /// </summary>
        private static List<long> Find(RealtySearchObject search, int maximumRows = 10, int startRowIndex = 0)
        {
            using (var facade = new Facade())
            {
                var found = facade.GetProperties(search, maximumRows, startRowIndex).Select(x => x.ID).ToList();
                Assert.True(facade.GetPropertiesCount(search) >= found.Count);
                return found;
            }
        }

        [Fact]
        public void SearchCombinesTypeOperationPriceLocalityAndTags()
        {
            // Type 1, operation 1 and the 1,000,000 to 3,000,000 price band leave FlatVinohrady
            // (2,000,000) and SimilarFlat (2,100,000) and drop FlatKarlin at 5,000,000. Lower-case
            // "praha" still matches Praha, and both remaining flats carry attribute 4.
            var search = new RealtySearchObject
            {
                Types = new List<int> { 1 }, Operations = new List<int> { 1 }, PriceFrom = 1000000, PriceTo = 3000000,
                DistanceCenterCaption = "praha", Attributes = new List<List<int>> { new List<int> { 4 } },
            };

            Assert.Equal(new[] { data.FlatVinohrady, data.SimilarFlat }, Find(search).OrderBy(x => x));
            using (var facade = new Facade())
            {
                Assert.Equal(2, facade.GetPropertiesCount(search));
            }
        }

        [Fact]
        public void SearchFiltersByAdvertiserBrokerAndAge()
        {
            // Advertiser1 and Contact1 both own FlatVinohrady and FlatKarlin. Last7 keeps the rows
            // 0, 1 and 2 days old and drops those 10 and 40 days old. No realty has attribute 5.
            Assert.Equal(new[] { data.FlatVinohrady, data.FlatKarlin }, Find(new RealtySearchObject { AdvertiserId = data.Advertiser1 }).OrderBy(x => x));
            Assert.Equal(new[] { data.FlatVinohrady, data.FlatKarlin }, Find(new RealtySearchObject { BrokerId = (int)data.Contact1 }).OrderBy(x => x));
            Assert.Equal(new[] { data.FlatVinohrady, data.Land, data.SimilarFlat }, Find(new RealtySearchObject { AgeEnum = RealtyAge.Last7 }).OrderBy(x => x));
            Assert.Empty(Find(new RealtySearchObject { Attributes = new List<List<int>> { new List<int> { 5 } } }));
        }

        [Fact]
        public void ResultsAreOrderedAndPaged()
        {
            // Price ascending gives 30,000, 900,000, 2,000,000, 2,100,000, 5,000,000. Descending
            // with 2 rows gives the two dearest, and start 2 with 2 rows gives the third and
            // fourth cheapest.
            Assert.Equal(new[] { data.HouseBrno, data.Land, data.FlatVinohrady, data.SimilarFlat, data.FlatKarlin }, Find(new RealtySearchObject { Order = OrderBy.PriceAsc }));
            Assert.Equal(new[] { data.FlatKarlin, data.SimilarFlat }, Find(new RealtySearchObject { Order = OrderBy.PriceDesc }, 2));
            Assert.Equal(new[] { data.FlatVinohrady, data.SimilarFlat }, Find(new RealtySearchObject { Order = OrderBy.PriceAsc }, 2, 2));
            // Newest first, by ages of 0, 1, 2, 10 and 40 days.
            Assert.Equal(new[] { data.FlatVinohrady, data.Land, data.SimilarFlat, data.HouseBrno, data.FlatKarlin }, Find(new RealtySearchObject { Order = OrderBy.DateTimeDesc }));
            // Land has no advertiser and sorts first, followed by the two Advertiser1 realties.
            Assert.Equal(new long?[] { null, data.Advertiser1, data.Advertiser1 }, FindAdvertisers(new RealtySearchObject { Order = OrderBy.AdvertiserAsc }).Take(3));
            // With the bonity order, rows 4 and 5 are Land and SimilarFlat, not HouseBrno and
            // FlatKarlin as in the plain date order.
            Assert.Equal(new[] { data.Land, data.SimilarFlat }, Find(new RealtySearchObject { Order = OrderBy.DateTimeDescBonity }, 2, 3));
        }

        private static IEnumerable<long?> FindAdvertisers(RealtySearchObject search)
        {
            using (var facade = new Facade())
            {
                return facade.GetProperties(search, 10, 0).Select(x => x.AdvertiserId).ToList();
            }
        }

        [Fact]
        public void SimilarRealtiesShareTypeOperationBlurredPriceAddressAndImportantTags()
        {
            using (var facade = new Facade())
            {
                // Address and attributes are loaded with the realty so the similar-search builders
                // receive them.
                var stored = facade.Context.RealtySet.Include("Address").Include("RealtyAttribute.Attribute").Single(x => x.ID == data.FlatVinohrady);

                var sameAdvertiser = RealtySearchObject.GetSimilarPropertiesSearchObject(stored);
                // The price band is FlatVinohrady's 2,000,000 minus and plus 10%: 1,800,000 to
                // 2,200,000.
                Assert.Equal(1800000, sameAdvertiser.PriceFrom);
                Assert.Equal(2200000, sameAdvertiser.PriceTo);
                // This search finds only the flat itself. The all-estates variant also finds
                // SimilarFlat, which has the same type, operation and attribute 4 and a price
                // inside the band, but another advertiser and contact and no Address row.
                Assert.Equal(new[] { data.FlatVinohrady }, facade.GetProperties(sameAdvertiser, 10, 0).Select(x => x.ID));

                var allEstates = RealtySearchObject.GetSimilarPropertiesSearchObjectAllEstates(stored);
                Assert.Equal(new[] { data.FlatVinohrady, data.SimilarFlat }, facade.GetProperties(allEstates, 10, 0).Select(x => x.ID).OrderBy(x => x));
            }
        }
    }
}
