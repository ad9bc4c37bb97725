/*
 * Round-trips a RealtySearchObject through its query-string form and checks the fields that come
 * back. It then checks that an index path expands its parameter range into one concrete path per
 * value.
 */
using System.Collections.Generic;
using MeltaNor.JalnoZo.vDataScraper.Business;
using MeltaNor.JalnoZo.vDataScraper.Business.Enums;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.Settings;
using MeltaNor.JalnoZo.vDataScraper.WebPresentation.Extensions;
using Xunit;

namespace vDataScraper.Tests
{
    public class SearchQueryStringTests
    {
        [Fact]
        public void RealtySearchSurvivesTheQueryStringRoundTrip()
        {
            var search = new RealtySearchObject
            {
                Types = new List<int> { 2 },
                Operations = new List<int> { 1 },
                PriceFrom = 1000000,
                PriceTo = 5000000,
                Attributes = new List<List<int>> { new List<int> { 4, 5 }, new List<int> { 39 } },
                Order = OrderBy.PriceDesc,
                DistanceCenterCaption = "Praha",
            };

            // The attribute groups come back flattened into AttributesAll as 4, 5, 39, and the
            // caption comes back lowercased.
            var back = search.ToQueryString().ToPropertySearchObject();

            Assert.Equal(new[] { 2 }, back.Types);
            Assert.Equal(new[] { 1 }, back.Operations);
            Assert.Equal(1000000, back.PriceFrom);
            Assert.Equal(5000000, back.PriceTo);
            Assert.Equal(new[] { 4, 5, 39 }, back.AttributesAll);
            Assert.Equal(OrderBy.PriceDesc, back.Order);
            Assert.Equal("praha", back.DistanceCenterCaption);

            // a query string without tags, types and operations leaves those lists unset: adding to them still counts
            var partial = "c=10".ToPropertySearchObject();
            partial.AddTags(new List<int> { 4 });
            partial.AddType(2);
            partial.AddOperation(1);
            Assert.Equal(new[] { 4 }, partial.AttributesAll);
            Assert.Equal(new[] { 2 }, partial.Types);
            Assert.Equal(new[] { 1 }, partial.Operations);
        }

        [Theory]
        [InlineData("", "p.html")]
        [InlineData("4", "p4.html")]
        [InlineData("2-3,9", "p2.html p3.html p9.html")]
        [InlineData("2, 5 9", "p2.html p5.html p9.html")]
        [InlineData("a, b", "pa.html pb.html")]
        public void IndexPathsExpandTheirParameterRange(string range, string expected)
        {
            // An empty range gives the path once, unchanged. "2-3,9" expands the dash inclusively,
            // commas and spaces both separate, and non-numeric tokens are substituted as they are.
            var path = new ParseSettingPath { Path = string.IsNullOrEmpty(range) ? "p.html" : "p{0}.html", ParamRange = range };

            Assert.Equal(expected.Split(' '), path.GetPathForParsing());
        }
    }
}
