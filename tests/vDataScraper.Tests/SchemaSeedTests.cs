/*
 * Checks on a freshly created test database that each lookup table holds exactly the IDs of its
 * enum, that every attribute's group is a defined group value, and that the stored serialized
 * dictionaries equal a serialized default Dictionaries object.
 */
using System;
using System.Linq;
using MeltaNor.JalnoZo.vDataScraper.Business;
using MeltaNor.JalnoZo.vDataScraper.Business.EntityEnumsValues;
using MeltaNor.JalnoZo.vDataScraper.DataScraper;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.Converters;
using Xunit;

namespace vDataScraper.Tests
{
    public class SchemaSeedTests
    {
        [Fact]
        public void LookupsMatchTheEnumsAndTheDictionariesAreSeeded()
        {
            TestDatabase.Create();
            using (var facade = new FacadeSecured())
            {
                Assert.Equal(Ids<PropertyTypeValue>(), facade.Context.TypeRealtySet.Select(x => x.ID).OrderBy(x => x));
                Assert.Equal(Ids<PropertyOperationValue>(), facade.Context.OperationSet.Select(x => x.ID).OrderBy(x => x));
                Assert.Equal(Ids<PriceUnitValue>(), facade.Context.PriceUnitSet.Select(x => x.ID).OrderBy(x => x));
                Assert.Equal(Ids<PropertyAttributeValue>(), facade.Context.AttributeSet.Select(x => x.ID).OrderBy(x => x));
                Assert.All(facade.Context.AttributeSet.ToList(), x => Assert.True(Enum.IsDefined(typeof(PropertyAttributeGroupValue), x.GroupId)));
                // Disposition2PlusKB belongs to group 1.
                Assert.Equal(1, facade.Context.AttributeSet.Single(x => x.ID == (int)PropertyAttributeValue.Disposition2PlusKB).GroupId);
                Assert.Equal(SettingsConstants.SerializeDictionary(new Dictionaries()), facade.Context.DictSerializedSet.Single().DicsSerialized);
            }
        }

        /// <summary>
        /// Returns an enum's values as sorted ints, to compare with the table IDs, which are also
        /// sorted; Cast&lt;int&gt; works only for enums whose underlying type is int.
        /// </summary>
        private static int[] Ids<T>()
        {
            return Enum.GetValues(typeof(T)).Cast<int>().OrderBy(x => x).ToArray();
        }
    }
}
