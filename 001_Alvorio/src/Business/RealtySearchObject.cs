/*
 * Holds the filters, sort order and paging of a realty search and normalizes each value as it is
 * set. Distance is clamped to 0–20 km and page size to 1–50, text inputs lose quotes, brackets and
 * punctuation, and the age choice becomes a from-date. GetSearchObject copies an existing Realty
 * into an exact-match search. GetSimilarPropertiesSearchObject then blurs the price by 10 percent,
 * rounds it outward, may switch to a 10 km nearest-first search and excludes the listing; the
 * AllEstates variant also zeroes the advertiser. PageIndex and StartRowIndex share one offset that
 * depends on MaxCount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using MeltaNor.JalnoZo.vDataScraper.Business.Enums;
using MeltaNor.JalnoZo.vDataScraper.Business.Entities;
using MeltaNor.JalnoZo.vDataScraper.Business.EntityEnumsValues;
using MeltaNor.JalnoZo.vDataScraper.Business.Helpers;

namespace MeltaNor.JalnoZo.vDataScraper.Business
{
    /// <summary>
    /// Under data-contract serialization only the DataMember properties are written, keyed by their
    /// short names. AgeFromDate, DateTo, StartRowIndex and the computed AttributesAll are left out.
    /// </summary>
    [Serializable]
    [DataContract()]
    public class RealtySearchObject
    {
        /// <summary>
        /// MaxCount goes through its setter and lands at 20. MinimalFromDate must be set before
        /// anything assigns AgeFromDate, or the floor check would compare against
        /// DateTime.MinValue. ageEnum is not assigned, so it stays All and AgeFromDate stays null.
        /// </summary>
        public RealtySearchObject()
        {
            MaxCount = MaxCountDefault;
            DistanceKm = DistanceMin;
            Order = OrderBy.DateTimeDesc;
            MinimalFromDate = new DateTime(2000, 1, 1);
        }

        [DataMember(Name = "rk")]
        public long? AdvertiserId { get; set; }

        /// <summary>
        /// Setting Age also recomputes AgeFromDate. An undefined number such as 3 falls back to
        /// All, which gives null. Each defined value maps to a local-midnight cutoff: 7 gives
        /// today's date minus seven days. The date is fixed at set time, so it does not move later.
        /// </summary>
        [DataMember(Name = "age")]
        public int Age
        {
            set
            {
                if (Enum.IsDefined(typeof(RealtyAge), value))
                {
                    this.ageEnum = (RealtyAge)value;
                }
                else
                {
                    this.ageEnum = RealtyAge.All;
                }

                DateTime? fromDate = null;
                switch (this.ageEnum)
                {
                    case RealtyAge.All:
                        fromDate = null;
                        break;
                    case RealtyAge.Today:
                        // Today means from local midnight of the current day, not the last 24
                        // hours.
                        fromDate = DateTime.Now.Date;
                        break;
                    case RealtyAge.Last7:
                        fromDate = DateTime.Now.Date.AddDays(-7);
                        break;
                    case RealtyAge.Last30:
                        fromDate = DateTime.Now.Date.AddDays(-30);
                        break;
                    // ageEnum always holds one of the four defined values here, so this branch
                    // would leave fromDate null.
                    default:
                        break;
                }
                // Assigning through the property applies the MinimalFromDate floor.
                this.AgeFromDate = fromDate;
            }
            get
            {
                return (int)this.AgeEnum;
            }
        }

        /// <summary>
        /// Setting AgeEnum routes through the Age setter, so AgeFromDate is recomputed as well.
        /// </summary>
        [XmlIgnore]
        public RealtyAge AgeEnum
        {
            get
            {
                return this.ageEnum;
            }
            set
            {
                this.Age = (int)value;
            }
        }

        [XmlIgnore]
        private RealtyAge ageEnum;

        /// <summary>
        /// Can also be set directly, which overrides the age-derived date until Age is set again. A
        /// non-null date earlier than MinimalFromDate is raised to it, while null stays null.
        /// </summary>
        public DateTime? AgeFromDate
        {
            get
            {
                return ageFromDate;
            }
            set
            {
                if (value.HasValue && value < this.MinimalFromDate)
                {
                    this.ageFromDate = this.MinimalFromDate;
                }
                else
                {
                    this.ageFromDate = value;
                }
            }
        }

        [DataMember(Name = "plochaod")]
        public int AreaFrom { get; set; }

        [DataMember(Name = "plochado")]
        public int AreaTo { get; set; }

        /// <summary>
        /// The attribute filter, stored as groups of IDs. The getter never returns null, and
        /// assigning null stores an empty list. GetSearchObject fills one group with a listing's
        /// important attribute IDs, and AddTags appends further groups.
        /// </summary>
        [DataMember(Name = "tg")]
        public List<List<int>> Attributes
        {
            get
            {
                return attributes ?? new List<List<int>>();
            }
            set
            {
                if (value != null)
                {
                    this.attributes = value;
                }
                else
                {
                    this.attributes = new List<List<int>>();
                }
            }
        }

        /// <summary>
        /// Flattens every group into one list and keeps duplicates across groups, so [[1,2],[2,5]]
        /// gives [1,2,2,5]. The list is built fresh on each read, so adding to it changes nothing
        /// stored.
        /// </summary>
        public List<int> AttributesAll
        {
            get
            {
                return Attributes.SelectMany(s => s).ToList();
            }
        }

        [DataMember(Name = "bid")]
        public int BrokerId { get; set; }

        /// <summary>
        /// Each name is passed through CorrectString on assignment, so "North, (East)" is stored as
        /// "North East", and null becomes an empty list. Items added later to the returned list
        /// skip this cleaning.
        /// </summary>
        [DataMember(Name = "okres")]
        public List<string> Cantons
        {
            get
            {
                return cantons ?? new List<string>();
            }
            set
            {
                List<string> newValue = value ?? new List<string>();
                newValue = newValue.Select(canton => CorrectString(canton)).ToList();
                this.cantons = newValue;
            }
        }

        public DateTime? DateTo { get; set; }

        /// <summary>
        /// Adresa zadaného místa, použité pro výpočet vzdálenosti
        /// </summary>
        [DataMember(Name = "dc")]
        public string DistanceCenterCaption
        {
            get
            {
                return distanceCenterCaption ?? String.Empty;
            }
            // Commas and parentheses that GetAddress inserts as separators and around the canton
            // are stripped when its result is assigned here.
            set
            {
                this.distanceCenterCaption = CorrectString(value);
            }
        }

        /// <summary>
        /// Clamped to DistanceMin..DistanceMax, so 35 becomes 20 and -5 becomes 0. NaN passes
        /// through unchanged because both comparisons are false for it.
        /// </summary>
        [DataMember(Name = "km")]
        public double DistanceKm
        {
            get
            {
                return this.distance;
            }
            set
            {
                this.distance = value;
                if (this.distance < DistanceMin)
                {
                    this.distance = DistanceMin;
                }
                if (this.distance > DistanceMax)
                {
                    this.distance = DistanceMax;
                }
            }
        }

        [DataMember(Name = "txt")]
        public string Fulltext
        {
            get
            {
                return fulltext ?? String.Empty;
            }
            // Stored after CorrectString, so "flat, 3+1." becomes "flat 3+1", and null becomes
            // empty.
            set
            {
                this.fulltext = CorrectString(value);
            }
        }

        /// <summary>
        /// IDs of listings to exclude. GetSimilarPropertiesSearchObject puts the source listing's
        /// ID here. Assigning null stores an empty list.
        /// </summary>
        [DataMember(Name = "ign")]
        public List<long> IgnoreIds
        {
            get
            {
                return ignoreIds ?? new List<long>();
            }
            set
            {
                this.ignoreIds = value ?? new List<long>();
            }
        }

        /// <summary>
        /// GetSearchObject writes 0 when the address has no latitude. The similar-listing search
        /// turns into a distance search only when both coordinates are above 0.
        /// </summary>
        [DataMember(Name = "lat")]
        public double Latitude { get; set; }

        [DataMember(Name = "lng")]
        public double Longitude { get; set; }

        /// <summary>
        /// Page size is clamped to 1..50, so 0 becomes 1 and 200 becomes 50. Set it before
        /// PageIndex, because the PageIndex setter converts to StartRowIndex using the current
        /// MaxCount.
        /// </summary>
        [DataMember(Name = "c")]
        public int MaxCount
        {
            get
            {
                return this.maxCount;
            }
            set
            {
                this.maxCount = value;
                if (this.maxCount < MaxCountMin)
                {
                    this.maxCount = MaxCountMin;
                }
                if (this.maxCount > MaxCountMax)
                {
                    this.maxCount = MaxCountMax;
                }
            }
        }

        internal int MinimalAdvertiserID { get; set; }

        /// <summary>
        /// The earliest date AgeFromDate may hold. It is set only in the constructor, and being
        /// private, callers cannot change it.
        /// </summary>
        [XmlIgnore]
        private DateTime MinimalFromDate { get; set; }

        /// <summary>
        /// Operation IDs to match. Assigning null stores an empty list, and AddOperation appends an
        /// ID without creating duplicates.
        /// </summary>
        [DataMember(Name = "op")]
        public List<int> Operations
        {
            get
            {
                return operations ?? new List<int>();
            }
            set
            {
                this.operations = value ?? new List<int>();
            }
        }

        /// <summary>
        /// Starts as DateTimeDesc from the constructor. The similar-listing search switches it to
        /// Nearest when coordinates exist.
        /// </summary>
        [DataMember(Name = "o")]
        public OrderBy Order { get; set; }

        /// <summary>
        /// A 1-based page number read from StartRowIndex. With MaxCount 20, a StartRowIndex of 45
        /// reads as page 3 (45/20 = 2, plus 1). Setting page 3 stores 40. Page 0 or lower gives a
        /// negative offset, which StartRowIndex ignores, so the old offset remains.
        /// </summary>
        [DataMember(Name = "p")]
        public int PageIndex
        {
            get
            {
                // Guards the division below against a zero page size.
                if (MaxCount < MaxCountMin)
                {
                    return 1;
                }
                return StartRowIndex / MaxCount + 1;
            }
            set
            {
                this.StartRowIndex = (value - 1) * MaxCount;
            }

        }

        /// <summary>
        /// The lower price bound. The blur and round methods leave a value of 0 or below untouched,
        /// so 0 acts as unset.
        /// </summary>
        [DataMember(Name = "od")]
        public int PriceFrom { get; set; }

        [DataMember(Name = "do")]
        public int PriceTo { get; set; }

        /// <summary>
        /// Cleaned with CorrectString in the same way as Cantons. GetSearchObject fills it with the
        /// listing's province name when one is present.
        /// </summary>
        [DataMember(Name = "kraj")]
        public List<string> Provinces
        {
            get
            {
                return provinces ?? new List<string>();
            }
            set
            {
                List<string> newValue = value ?? new List<string>();
                newValue = newValue.Select(val => CorrectString(val)).ToList();
                this.provinces = newValue;
            }
        }

        /// <summary>
        /// A zero-based row offset. Negative assignments are ignored and keep the previous value,
        /// and the getter reports any non-positive stored value as 0.
        /// </summary>
        public int StartRowIndex
        {
            get
            {
                if (this.startRowIndex <= 0)
                {
                    return 0;
                }
                return this.startRowIndex;
            }
            set
            {
                if (value >= 0)
                {
                    this.startRowIndex = value;
                }
            }
        }

        [DataMember(Name = "typ")]
        public List<int> Types
        {
            get
            {
                return types ?? new List<int>();
            }
            set
            {
                this.types = value ?? new List<int>();
            }
        }

        private double distance;
        private string distanceCenterCaption = string.Empty;
        private DateTime? ageFromDate;
        private List<List<int>> attributes = new List<List<int>>();
        private List<string> cantons = new List<string>();
        private string fulltext = string.Empty;
        private List<long> ignoreIds = new List<long>();
        private List<int> operations = new List<int>();
        private List<string> provinces = new List<string>();
        private int startRowIndex;
        private List<int> types = new List<int>();
        private int maxCount;


        /// <summary>
        /// Builds an exact-match search from one listing, collapsing the price range to that
        /// listing's own price. A null listing returns the constructor defaults. Missing nullable
        /// values become 0, so a listing with no price gives PriceFrom = PriceTo = 0.
        /// property.Address and RealtyAttribute, and each item's Attribute, are used directly and
        /// must be non-null.
        /// </summary>
        public static RealtySearchObject GetSearchObject(Realty property)
        {
            RealtySearchObject searchObject = new RealtySearchObject();
            if (property != null)
            {
                searchObject.AdvertiserId = property.AdvertiserId;
                // Only attributes flagged Important count, and a null flag counts as not
                // important. If none qualify, Attributes stays empty instead of holding an empty
                // group.
                List<int> propertyTags = property.RealtyAttribute.Where(t => t.Attribute.Important.GetValueOrDefault()).Select(t => t.AttributeId).ToList();
                if(propertyTags.Count > 0)
                {
                    searchObject.Attributes =  new List<List<int>> { propertyTags };
                }
                searchObject.Latitude = property.Address.UirLatitude.GetValueOrDefault();
                searchObject.Longitude = property.Address.UirLongitude.GetValueOrDefault();
                searchObject.DistanceCenterCaption = GetAddress(property);
                // A listing without an operation or type produces a list holding 0 rather than an
                // empty list; the same applies to Types below.
                searchObject.Operations = new List<int> { property.OperationId.GetValueOrDefault() };
                // Both bounds equal the listing's price, so the range is a single value until
                // BlurPrice widens it.
                searchObject.PriceFrom = searchObject.PriceTo = property.PriceNum.GetValueOrDefault();
                // Province and canton are set only when named, and their setters clean them with
                // CorrectString.
                if (!string.IsNullOrEmpty(property.Address.UirProvinceName))
                {
                    searchObject.Provinces = new List<string> { property.Address.UirProvinceName };
                }
                if (!string.IsNullOrEmpty(property.Address.UirCantonName))
                {
                    searchObject.Cantons = new List<string> { property.Address.UirCantonName };
                }
                searchObject.Types = new List<int> { property.TypeId.GetValueOrDefault() };
            }
            return searchObject;
        }

        /// <summary>
        /// Vráti parametre pre hľadanie podobných nehnuteľností k nehnuteľnosti zadanej v parametri
        /// </summary>
        /// <param name="property">Nehnuteľnosť, ku ktorej sa majú hľadať podobné</param>
        /// <returns>Parametre pre hľadanie zaradené v atribúte SearchEstateParameters</returns>
        public static RealtySearchObject GetSimilarPropertiesSearchObject(Realty property)
        {
            // The order matters: blur first, then round outward. A price of 2,500,000 blurs to
            // 2,250,000..2,750,000, then rounds in steps of 100,000 to 2,200,000..2,800,000.
            RealtySearchObject searchObject = GetSearchObject(property);
            searchObject.BlurPrice();
            // Coordinates of 0 or below keep the default 0 km distance and DateTimeDesc order.
            // Otherwise the search becomes a 10 km radius sorted nearest first.
            if (searchObject.Longitude > 0 && searchObject.Latitude > 0)
            {
                searchObject.DistanceKm = 10;
                searchObject.Order = OrderBy.Nearest;
            }
            searchObject.RoundPrice();

            // property may be null here because GetSearchObject accepts it; the result is then a
            // default search with no excluded IDs.
            if (property != null)
            {
                searchObject.IgnoreIds = new List<long> { property.ID };
            }
            return searchObject;
        }

        /// <summary>
        /// Vráti parametre pre hľadanie podobných nehnuteľností od všektých advertiserov 
        /// </summary>
        /// <param name="property">Nehnuteľnosť, ku ktorej sa majú hľadať podobné</param>
        /// <returns>Parametre pre hľadanie zaradené v atribúte SearchEstateParameters</returns>
        public static RealtySearchObject GetSimilarPropertiesSearchObjectAllEstates(Realty property)
        {
            // Overwrites the source advertiser with 0 rather than null, so AdvertiserId.HasValue
            // stays true.
            RealtySearchObject searchObject = GetSimilarPropertiesSearchObject(property);
            searchObject.AdvertiserId = 0;
            return searchObject;
        }

        /// <summary>
        /// Appends an ID only once. The getter returns the stored field whenever it is non-null,
        /// which the check above ensures, so Add changes this object.
        /// </summary>
        public void AddOperation(int operationId)
        {
            if (this.operations == null)
            {
                this.Operations = new List<int>();
            }
            if (!this.Operations.Contains(operationId))
            {
                this.Operations.Add(operationId);
            }
        }

        /// <summary>
        /// Removes duplicates inside the group before adding it, so [4,4,7] is stored as [4,7].
        /// Null or empty input adds nothing. Identical groups can still be added more than once.
        /// </summary>
        public void AddTags(List<int> tagGroup)
        {
            if (tagGroup != null)
            {
                tagGroup = tagGroup.Distinct().ToList();
                if (tagGroup.Count > 0)
                {
                    if (this.attributes == null)
                    {
                        Attributes = new List<List<int>>();
                    }
                    this.Attributes.Add(tagGroup);
                }
            }
        }

        /// <summary>
        /// Works like AddOperation: the ID is appended once to the stored list.
        /// </summary>
        public void AddType(int typeId)
        {
            if (this.types == null)
            {
                this.Types = new List<int>();
            }
            if (!this.Types.Contains(typeId))
            {
                this.Types.Add(typeId);
            }
        }

        /// <summary>
        /// Widens each bound separately by the given percent. With 10 percent and a range of
        /// 1,000..2,000, PriceFrom drops by 100 to 900 and PriceTo rises by 200 to 2,200. The
        /// fraction is truncated, so 10 percent of 15 adds 1. Bounds of 0 or below are left alone.
        /// </summary>
        public void BlurPrice(int percent)
        {
            // Only values from 1 to 99 are accepted; 0 and 100 both throw.
            if (percent < 1 || percent > 99)
            {
                throw new ArgumentOutOfRangeException(String.Format("Hodnota procent ({0}) musí být v rozsahu 0-100", percent));
            }

            if (PriceFrom > 0)
            {
                int fromBlur = (int)(PriceFrom * (percent / 100.0));
                PriceFrom -= fromBlur;
                if (PriceFrom < 0)
                {
                    PriceFrom = 0;
                }
            }
            if (PriceTo > 0)
            {
                int toBlur = (int)(PriceTo * (percent / 100.0));
                PriceTo += toBlur;
                if (PriceTo < 1)
                {
                    PriceTo = 0;
                }
            }
        }

        /// <summary>
        /// Uses PriceBlurPercent, which is 10.
        /// </summary>
        public void BlurPrice()
        {
            this.BlurPrice(PriceBlurPercent);
        }

        /// <summary>
        /// Rounds the lower bound down and the upper bound up, so rounding can only widen the
        /// range.
        /// </summary>
        public void RoundPrice()
        {
            this.RoundPriceFrom();
            this.RoundPriceTo();
        }

        public void RoundPriceFrom()
        {
            if (PriceFrom > 0)
            {
                int roundConstant = GetRoundConstant(PriceFrom);
                // The step comes from the price before rounding: 12,345 uses a step of 1,000 and
                // becomes 12,000.
                PriceFrom = (int)(Math.Floor((double)PriceFrom / roundConstant)) * roundConstant;
            }
        }

        public void RoundPriceTo()
        {
            if (PriceTo > 0)
            {
                int roundConstant = GetRoundConstant(PriceTo);
                // Rounds up with the step: 12,345 becomes 13,000, and 9,950 uses a step of 100 and
                // becomes 10,000.
                PriceTo = (int)(Math.Ceiling((double)PriceTo / roundConstant)) * roundConstant;
                if (PriceTo < 0)
                {
                    PriceTo = 0;
                }
            }
        }

        /// <summary>
        /// Builds a one-line caption from the listing's address. Street and municipality go with ",
        /// ", and the part name goes with "-" unless it equals the municipality. The canton is
        /// added in parentheses unless it matches the municipality ignoring case, and the country
        /// code is added unless it is "CZ". The part-name comparison is case-sensitive, while the
        /// canton comparison is not.
        /// </summary>
        private static string GetAddress(Realty property)
        {
            StringBuilder caption = new StringBuilder();
            if (property != null)
            {
                StringHelper.AppendWithSeparator(caption, property.Address.UirStreetName, ", ");
                StringHelper.AppendWithSeparator(caption, property.Address.UirMunicipalityName, ", ");
                string partName = property.Address.UirPartName ?? String.Empty;
                if (!partName.Equals(property.Address.UirMunicipalityName))
                {
                    StringHelper.AppendWithSeparator(caption, partName, "-");
                }
                if (!String.IsNullOrEmpty(property.Address.UirCantonName) && !property.Address.UirCantonName.Equals(property.Address.UirMunicipalityName, StringComparison.InvariantCultureIgnoreCase))
                {
                    StringHelper.AppendWithSeparator(caption, String.Format("({0})", property.Address.UirCantonName), " ");
                }
                // Any code other than exactly "CZ" is appended, including null or a lowercase
                // "cz".
                if (property.Address.CountryCode != "CZ")
                {
                    StringHelper.AppendWithSeparator(caption, property.Address.CountryCode, ", ");
                }
            }
            return caption.ToString();
        }

        /// <summary>
        /// Picks a rounding step by price size: below 10,000 gives 100, below 50,000 gives 1,000,
        /// below 100,000 gives 10,000, below 10,000,000 gives 100,000, and anything larger gives
        /// 1,000,000. So 75,000 rounds in steps of 10,000. Values below 1 get 1, but the rounding
        /// methods pass only positive prices.
        /// </summary>
        private static int GetRoundConstant(int price)
        {
            if (price < 1)
            {
                return 1;
            }
            else if (price < 10000)
            {
                return 100;
            }
            else if (price < 50000)
            {
                return 1000;
            }
            else if (price < 100000)
            {
                return 10000;
            }
            else if (price < 10000000)
            {
                return 100000;
            }
            return 1000000;
        }

        /// <summary>
        /// Removes single and double quotes, parentheses, semicolons, commas, periods and square
        /// brackets, and keeps every other character, spaces included, so "a, b" becomes "a b".
        /// Null or empty input gives an empty string. IgnoreCase has no effect on these symbols.
        /// </summary>
        private string CorrectString(string input)
        {
            if (string.IsNullOrEmpty(input))
            {
                return string.Empty;
            }
            string output = Regex.Replace(input, @"['""\(\);,.\[\]]", string.Empty, RegexOptions.IgnoreCase);
            return output;
        }

        /// <summary>
        /// These are the limits the DistanceKm and MaxCount setters apply. PriceBlurPercent is the
        /// default for BlurPrice, and PageIndexQueryStringName equals the DataMember name "p" of
        /// PageIndex.
        /// </summary>
        public const double DistanceMax = 20;
        public const double DistanceMin = 0;
        public const int MaxCountDefault = 20;
        public const int MaxCountMax = 50;
        public const int MaxCountMin = 1;
        public const string PageIndexQueryStringName = "p";
        public const int PriceBlurPercent = 10;
    }
}
