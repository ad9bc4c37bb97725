/*
 * Turns a Realty listing into display text: one area string with an HTML square-metre suffix, a
 * short meta description, and an ordered list of labelled tags. The tags come from its grouped
 * attributes and from many optional fields. GetTagValues creates one TagValues for each field that
 * has data. It leaves the rendering of each value to TagValues.AddValue, so booleans, dates,
 * numbers and strings are all turned into text in one place. Areas are formatted either with
 * ToFormattedNumber or with a custom numeric pattern that has literal spaces and an m<sup>2</sup>
 * suffix.
 */
namespace MeltaNor.JalnoZo.vDataScraper.WebPresentation.Extensions
{
    using MeltaNor.JalnoZo.vDataScraper.Business;
    using MeltaNor.JalnoZo.vDataScraper.Business.Entities;
    using MeltaNor.JalnoZo.vDataScraper.WebPresentation.Source.DataSources;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    using MeltaNor.JalnoZo.vDataScraper.Business.EntityEnumsValues;
    using MeltaNor.JalnoZo.vDataScraper.Business.Helpers;

    /// <summary>
    /// Property extensions class.
    /// </summary>
    public static class PropertyExtensions
    {
        /// <summary>
        /// Gets the one area exists.
        /// </summary>
        /// <param name="realty">Realty entity</param>
        /// <returns>Formatted string</returns>
        public static string GetOneAreaIfExists(this Realty realty)
        {
            if (realty == null)
            {
                throw new ArgumentNullException("realty");
            }

            Int32 area = 0;
            // Land listings show only LandArea. Every other type prefers UsableArea and falls back
            // to BuildUpArea when UsableArea is null or 0.
            switch (realty.Type.ID)
            {
                case (Int32)PropertyTypeValue.Land:
                    area = realty.LandArea ?? 0;
                    break;

                default:
                    // Example: UsableArea null and BuildUpArea 1250 give 1250. UsableArea 80 gives
                    // 80 whatever BuildUpArea holds. A null fallback gives 0.
                    area = (realty.UsableArea == null || realty.UsableArea == 0) ? realty.BuildUpArea ?? 0 : realty.UsableArea ?? 0;
                    break;
            }

            // ToFormattedNumber groups thousands with spaces, so 1250 becomes "1 250
            // m<sup>2</sup>". A zero or negative area gives an empty string rather than a zero
            // area.
            return area > 0 ? string.Format("{0} m<sup>2</sup>", area.ToFormattedNumber()) : string.Empty;
        }

        /// <summary>
        /// Gets the property tag values.
        /// </summary>
        /// <param name="realty">The realty.</param>
        /// <returns>List of values</returns>
        public static List<TagValues> GetTagValues(this Realty realty)
        {
            // Tags are appended in the order of the checks below, and callers receive them in that
            // order, with attribute groups first.
            var tagValues = new List<TagValues>();

            // Atributy
            var propertyAttributeGroupValues = realty.RealtyAttribute.Where(x => x.Attribute.GroupId.HasValue).Select(x => (PropertyAttributeGroupValue)x.Attribute.GroupId.Value).Distinct().ToList();
            if (propertyAttributeGroupValues != null)
            {
                // Distinct keeps the order in which group IDs first appear. Each group becomes one
                // tag whose label comes from PropertyAttributeGroupValueDS and whose values are
                // that group's attribute values. Attributes without a group ID are left out
                // entirely.
                foreach (PropertyAttributeGroupValue group in propertyAttributeGroupValues)
                {
                    var realtyAttributes = realty.RealtyAttribute.Where(x => x.Attribute.GroupId == (Int32)group && x.Attribute.GroupId.HasValue).ToList();
                    if (realtyAttributes != null && realtyAttributes.Count > 0)
                    {
                        var tagValue = new TagValues(new PropertyAttributeGroupValueDS().GetText(group));
                        // AddValue drops null attribute values, so a group's tag can hold fewer
                        // values than the group has attributes.
                        realtyAttributes.ForEach(tag => tagValue.AddValue(tag.Attribute.Value));

                        tagValues.Add(tagValue);
                    }
                }
            }

            // Zastavěna plocha
            if (realty.BuildUpArea > 0)
            {
                // A lifted comparison on a null area is false, so a missing area adds no tag. The
                // format places literal spaces between digit groups and adds no space before the
                // unit, unlike GetOneAreaIfExists.
                tagValues.Add(new TagValues("Zastavěná plocha", string.Format("{0:### ### ###}m<sup>2</sup>", realty.BuildUpArea)));
            }

            // Užitná plocha
            if (realty.UsableArea > 0)
            {
                tagValues.Add(new TagValues("Užitná plocha", string.Format("{0:### ### ###}m<sup>2</sup>", realty.UsableArea)));
            }

            // Plocha Parcela
            if (realty.LandArea > 0)
            {
                tagValues.Add(new TagValues("Plocha parcely", string.Format("{0:### ### ###}m<sup>2</sup>", realty.LandArea)));
            }

            // Podlahová plocha
            if ((realty.FloorArea ?? 0) > 0)
            {
                // The "?? 0" form behaves the same as the lifted comparisons above: null and
                // non-positive areas are skipped.
                tagValues.Add(new TagValues("Podlahová plocha", string.Format("{0:### ### ###}m<sup>2</sup>", realty.FloorArea)));
            }

            // Užitná plocha vnutřní
            if ((realty.UsableGroundArea ?? 0) > 0)
            {
                tagValues.Add(new TagValues("Užitná plocha přízemí", string.Format("{0:### ### ###}m<sup>2</sup>", realty.UsableGroundArea)));
            }

            // Obchody
            if ((realty.ShopArea ?? 0) > 0 || (realty.Shops ?? 0) > 0)
            {
                // Count and total area are separate values in one tag. For example, Shops 2 and
                // ShopArea 300 give "počet 2" followed by the formatted total.
                TagValues value = new TagValues("Obchody");
                if ((realty.Shops ?? 0) > 0)
                {
                    value.AddValue(string.Format("počet {0}", realty.Shops));
                }

                if ((realty.ShopArea ?? 0) > 0)
                {
                    value.AddValue(string.Format("celkem {0}", string.Format("{0:### ### ###}m<sup>2</sup>", realty.ShopArea)));
                }

                tagValues.Add(value);
            }

            // Sklady patro
            if ((realty.StoreArea ?? 0) > 0)
            {
                // Each single-area tag here has the same shape: a label plus one formatted value,
                // added only when the area is positive.
                tagValues.Add(new TagValues("Plocha skladů", string.Format("{0:### ### ###}m<sup>2</sup>", realty.StoreArea)));
            }

            // Dílny patro
            if ((realty.WorkshopArea ?? 0) > 0)
            {
                tagValues.Add(new TagValues("Plocha dílen", string.Format("{0:### ### ###}m<sup>2</sup>", realty.WorkshopArea)));
            }

            // Výroba patro
            if ((realty.ProductionArea ?? 0) > 0)
            {
                tagValues.Add(new TagValues("Plocha výroby", string.Format("{0:### ### ###}m<sup>2</sup>", realty.ProductionArea)));
            }

            // Nebytová plocha patro
            if ((realty.NoliveTotalArea ?? 0) > 0)
            {
                tagValues.Add(new TagValues("Plocha nebytových prostor", string.Format("{0:### ### ###}m<sup>2</sup>", realty.NoliveTotalArea)));
            }

            // Terasa
            if (realty.Terrace != null || (realty.TerraceArea ?? 0) > 0)
            {
                // A positive area wins over the descriptive Terrace value, so only one value is
                // added. Balcony, loggia, cellar and pool below follow the same rule.
                TagValues value = new TagValues("Terasa");
                if ((realty.TerraceArea ?? 0) > 0)
                {
                    value.AddValue(string.Format("{0:### ### ###}m<sup>2</sup>", realty.TerraceArea));
                }
                else if (realty.Terrace != null)
                {
                    value.AddValue(realty.Terrace);
                }

                tagValues.Add(value);
            }

            // Balkon
            if (realty.Balcony != null || (realty.BalconyArea ?? 0) > 0)
            {
                TagValues value = new TagValues("Balkon");
                if ((realty.BalconyArea ?? 0) > 0)
                {
                    value.AddValue(string.Format("{0:### ### ###}m<sup>2</sup>", realty.BalconyArea));
                }
                else if (realty.Balcony != null)
                {
                    value.AddValue(realty.Balcony);
                }

                tagValues.Add(value);
            }

            // Lodžie
            if (realty.Loggia != null || (realty.LoggiaArea ?? 0) > 0)
            {
                TagValues value = new TagValues("Lodžie");
                if ((realty.LoggiaArea ?? 0) > 0)
                {
                    value.AddValue(string.Format("{0:### ### ###}m<sup>2</sup>", realty.LoggiaArea));
                }
                else if (realty.Loggia != null)
                {
                    value.AddValue(realty.Loggia);
                }

                tagValues.Add(value);
            }

            // Sklep
            if (realty.Cellar != null || (realty.CellarArea ?? 0) > 0)
            {
                TagValues value = new TagValues("Sklep");
                if ((realty.CellarArea ?? 0) > 0)
                {
                    value.AddValue(string.Format("{0:### ### ###}m<sup>2</sup>", realty.CellarArea));
                }
                else if (realty.Cellar != null)
                {
                    value.AddValue(realty.Cellar);
                }

                tagValues.Add(value);
            }

            // Plocha Zahrady
            if ((realty.GardenArea ?? 0) > 0)
            {
                tagValues.Add(new TagValues("Plocha zahrady", string.Format("{0:### ### ###}m<sup>2</sup>", realty.GardenArea)));
            }

            // Rok rekonstrukce
            if ((realty.ReconstructionYear ?? 0) > 0)
            {
                // The year is passed as an object, so AddValue renders it with ToString, without
                // digit grouping.
                tagValues.Add(new TagValues("Rok rekonstrukce", realty.ReconstructionYear));
            }

            // Rok kolaudace
            if ((realty.AcceptanceYear ?? 0) > 0)
            {
                tagValues.Add(new TagValues("Rok kolaudace", realty.AcceptanceYear));
            }

            // Rok výstavby
            if ((realty.ObjectAge ?? 0) > 0)
            {
                tagValues.Add(new TagValues("Rok výstavby", realty.ObjectAge));
            }

            // Datum Zahájení výstavby
            if (realty.BeginningDate != null)
            {
                // If this holds a DateTime, AddValue renders it in d.M.yyyy form without zero
                // padding.
                tagValues.Add(new TagValues("Datum zahájení výstavby", realty.BeginningDate));
            }

            if (realty.FinishDate != null)
            {
                tagValues.Add(new TagValues("Datum ukončení výstavby", realty.FinishDate));
            }

            // Null is the only exclusion here, so a floor number of 0 or below is still shown,
            // unlike the counters guarded by "> 0".
            if (realty.FloorNum != null)
            {
                tagValues.Add(new TagValues("Podlaží", realty.FloorNum));
            }

            // Podnemni pater
            if ((realty.UndergroundFloors ?? 0) > 0)
            {
                tagValues.Add(new TagValues("Podzemní podlaží", realty.UndergroundFloors));
            }

            // Garaz
            if (realty.Garage != null || (realty.GarageCount ?? 0) > 0)
            {
                TagValues tag = new TagValues("Garáž");
                // A count of exactly 1 is passed as true and so shows as "Ano". Larger counts show
                // the number, so 3 gives "3". Without a count, the Garage value is used instead.
                if ((realty.GarageCount ?? 0) > 0)
                {
                    if (realty.GarageCount.Value == 1)
                    {
                        tag.AddValue(true);
                    }
                    else
                    {
                        tag.AddValue(realty.GarageCount);
                    }
                }
                else if (realty.Garage != null)
                {
                    tag.AddValue(realty.Garage);
                }

                tagValues.Add(tag);
            }

            // Bezbariery
            if (realty.EasyAccess != null)
            {
                // If EasyAccess is a boolean, AddValue turns it into "Ano" or "Ne". The same
                // applies to the other null-checked flags below.
                tagValues.Add(new TagValues("Bezbariérový", realty.EasyAccess));
            }

            // Vytah
            if (realty.Elevator != null)
            {
                tagValues.Add(new TagValues("Výtah", realty.Elevator));
            }

            // Bazen
            if (realty.Basin != null || (realty.BasinArea ?? 0) > 0)
            {
                TagValues value = new TagValues("Bazén");
                if ((realty.BasinArea ?? 0) > 0)
                {
                    value.AddValue(string.Format("{0:### ### ###}m<sup>2</sup>", realty.BasinArea));
                }
                else if (realty.Basin != null)
                {
                    value.AddValue(realty.Basin);
                }

                tagValues.Add(value);
            }

            // ParkingsLots
            if (realty.ParkingLots != null)
            {
                tagValues.Add(new TagValues("Parkovací stání", realty.ParkingLots));
            }

            // Parking
            if ((realty.Parking ?? 0) > 0)
            {
                // Parking is shown only when positive, while ParkingLots above only needs to be
                // non-null.
                tagValues.Add(new TagValues("Parkovacích míst", realty.Parking));
            }

            // Equipment
            if (realty.Equipment != null)
            {
                tagValues.Add(new TagValues("Vybavení", realty.Equipment));
            }

            // Podkroví
            if (realty.Garret != null)
            {
                tagValues.Add(new TagValues("Půdní vestavba", realty.Garret));
            }

            // Beds
            if ((realty.Beds ?? 0) > 0)
            {
                tagValues.Add(new TagValues("Počet lůžek", realty.Beds));
            }

            // Flatsnumber
            if ((realty.FlatsNumber ?? 0) > 0)
            {
                tagValues.Add(new TagValues("Počet bytů", realty.FlatsNumber));
            }

            // FreeFlats
            if ((realty.FreeFlats ?? 0) > 0)
            {
                tagValues.Add(new TagValues("Počet volných bytů", realty.FreeFlats));
            }

            // Pocet podlazi
            if ((realty.FloorsNum ?? 0) > 0)
            {
                tagValues.Add(new TagValues("Počet podlaží", realty.FloorsNum));
            }

            // Kancelare
            if ((realty.Offices ?? 0) > 0 || (realty.FreeOffices ?? 0) > 0 || (realty.OfficesArea ?? 0) > 0)
            {
                // Up to three values can appear: the count, the free count and the total area,
                // each added only when positive.
                TagValues value = new TagValues("Kanceláře");
                if ((realty.Offices ?? 0) > 0)
                {
                    value.AddValue(string.Format("počet {0}", realty.Offices));
                }

                if ((realty.FreeOffices ?? 0) > 0)
                {
                    value.AddValue(string.Format("volných {0}", realty.FreeOffices));
                }

                if ((realty.OfficesArea ?? 0) > 0)
                {
                    value.AddValue(string.Format("celkem {0}", string.Format("{0:### ### ###}m<sup>2</sup>", realty.OfficesArea)));
                }

                tagValues.Add(value);
            }

            // Počet domů
            if ((realty.HouseCount ?? 0) > 0)
            {
                tagValues.Add(new TagValues("Počet domů", realty.HouseCount));
            }

            // počet objektů
            if ((realty.ObjectCount ?? 0) > 0)
            {
                tagValues.Add(new TagValues("Počet objektů", realty.ObjectCount));
            }

            if (realty.CeilingHeight > 0)
            {
                // This uses the same digit pattern as the areas, but with a separate " m" unit.
                tagValues.Add(new TagValues("Výška stropu", string.Format("{0:### ### ###} m", realty.CeilingHeight)));
            }

            if ((realty.Annuity ?? 0) > 0)
            {
                // The annuity is formatted on its underlying value with the space-grouped pattern
                // and no unit.
                tagValues.Add(new TagValues("Anuita", realty.Annuity.Value.ToString("### ### ### ###")));
            }

            if (realty.Mortage != null || (realty.MortagePercent ?? 0) > 0)
            {
                TagValues value = new TagValues("Hypotéka");
                // Unlike the area-or-text tags above, both the Mortage value and the percentage
                // can appear. The percentage has two decimals, so 3.5 gives 3.50 with the current
                // culture's decimal separator.
                if (realty.Mortage != null)
                {
                    value.AddValue(realty.Mortage);
                }

                if ((realty.MortagePercent ?? 0) > 0)
                {
                    value.AddValue(string.Format("{0:0.00}%", realty.MortagePercent));
                }

                tagValues.Add(value);
            }

            if (realty.Personal != null)
            {
                tagValues.Add(new TagValues("Převod do os. vlastnictví", realty.Personal));
            }

            if (realty.FirstTourDate != null)
            {
                tagValues.Add(new TagValues("Datum prohlídky", realty.FirstTourDate));
            }

            if (realty.SaleDate != null)
            {
                tagValues.Add(new TagValues("Zahájení prodeje", realty.SaleDate));
            }

            if (realty.ReadyDate != null)
            {
                tagValues.Add(new TagValues("Datum nastěhování", realty.ReadyDate));
            }

            // Fields that are absent or non-positive leave no trace, so a sparse listing can
            // return an empty list.
            return tagValues;
        }

        /// <summary>
        /// Gets the meta description.
        /// </summary>
        /// <param name="realty">The realty.</param>
        /// <returns>The meta description.</returns>
        public static string MetaDescription(this Realty realty)
        {
            // A null realty leaves the builder empty, so truncation runs on an empty string
            // instead of throwing.
            StringBuilder sb = new StringBuilder();
            if (realty != null)
            {
                sb.Append(realty.Description);
            }

            // The description is shortened with a 160-character limit through
            // StringHelper.GetTruncatedWholeSentence.
            return sb.ToString().GetTruncatedWholeSentence(160);
        }

        /// <summary>
        /// Property Tag objects.
        /// </summary>
        public class TagValues
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="TagValues" /> class.
            /// </summary>
            /// <param name="name">Atribute name.</param>
            public TagValues(string name)
            {
                // Name must not be null. Values starts as an empty list and is only reassigned
                // here, so AddValue and TagValuesString never see a null list.
                if (name == null)
                {
                    throw new ArgumentNullException("name");
                }

                this.Name = name;
                this.Values = new List<string>();
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="TagValues" /> class.
            /// </summary>
            /// <param name="name">Atribute name.</param>
            /// <param name="value">Atribute value.</param>
            public TagValues(string name, object value)
                : this(name)
            {
                // A null value leaves Values empty, which gives a tag with a name only.
                this.AddValue(value);
            }

            /// <summary>
            /// Gets or sets an tag name value.
            /// </summary>
            /// <value>Tag values.</value>
            public string Name { get; set; }

            /// <summary>
            /// Gets an atributu values.
            /// </summary>
            /// <value>Atribute values.</value>
            public List<string> Values { get; private set; }

            /// <summary>
            /// Gets a string form of values list.
            /// </summary>
            /// <value>Values in string form.</value>
            public string TagValuesString
            {
                get
                {
                    // Values are appended with a ", " separator through AppendWithSeparator. The
                    // whole text is then lowercased, and only its first character is uppercased
                    // again. For example, values "Ano" and "Garáž X" give "Ano, garáž x".
                    StringBuilder result = new StringBuilder();
                    this.Values.ForEach(item => result.AppendWithSeparator(item, ", "));
                    string retVal = result.ToString().ToLower();

                    // This guard protects the index-0 access when there are no values.
                    if (!string.IsNullOrEmpty(retVal))
                    {
                        char[] characters = retVal.ToCharArray();
                        characters[0] = char.ToUpper(characters[0]);
                        retVal = new string(characters);
                    }

                    return retVal;
                }
            }

            /// <summary>
            /// Add tag value.
            /// </summary>
            /// <param name="value">Added value.</param>
            public void AddValue(object value)
            {
                // Null is ignored. bool and DateTime are matched before the ToString fallback, so
                // boxed nullable values of those types are formatted too, and null nullables are
                // skipped.
                if (value != null)
                {
                    if (value is bool)
                    {
                        this.Values.Add((bool)value ? "Ano" : "Ne");
                    }
                    else if (value is DateTime)
                    {
                        this.Values.Add(((DateTime)value).ToString("d.M.yyyy"));
                    }
                    else
                    {
                        this.Values.Add(value.ToString());
                    }
                }
            }
        }
    }
}
