/*
 * Turns one scraped listing detail into a Realty entity tracked by the given DataScraperEntities
 * context. The entity is matched by OwnId and source server, and is created when no match exists.
 * ConvertProperty copies the plain fields, then runs a fixed sequence of parsing steps. All but
 * the GPS step are wrapped by GetValueOfProperties, so a failing step is logged to
 * ParseSetting.Errors and the others still run. Each step removes the attribute entries it
 * consumes from parsedProperty.Attributes, and whatever is left at the end is stored as
 * DictionaryErrors. Timings and insert/update counts go into the shared ParseSetting.State, always
 * under a lock on that object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MeltaNor.JalnoZo.vDataScraper.Business.Entities;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.DataClasses;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.Settings;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.Extensions;
using MeltaNor.JalnoZo.vDataScraper.Business.Enums;
using MeltaNor.JalnoZo.vDataScraper.Business.EntityEnumsValues;

namespace MeltaNor.JalnoZo.vDataScraper.DataScraper.Converters.Base
{
    /// <summary>
    /// Holds per-call state: context, parsedProperty and Property are set by ConvertProperty and
    /// read by every other method. ConvertProperty must therefore run first; the protected virtual
    /// steps are hooks for derived converters.
    /// </summary>
    class PropertyConverterBase
    {
        /// <summary>
        /// Assigned at the start of ConvertProperty. It is used to queue DictionaryErrors rows and
        /// to remove stale RealtyAttribute rows.
        /// </summary>
        private DataScraperEntities context;
        /// <summary>
        /// Lookup tables from scraped words or attribute keys to enum names and Realty property
        /// names. The constructor guarantees this is never null.
        /// </summary>
        private Dictionaries dic;
        /// <summary>
        /// Snapshot of the scraped attributes taken before any step removes entries from
        /// parsedProperty.Attributes.
        /// </summary>
        private Dictionary<string, string> originalAttributes;
        /// <summary>
        /// Attribute enum ids collected by GetTypeId and SetRealtyAttributes. The list is created
        /// with the instance and is only added to or de-duplicated, so its contents persist across
        /// ConvertProperty calls on the same instance.
        /// </summary>
        private List<int> gainedAttributesId = new List<int>();
        /// <summary>
        /// The scraped detail being converted. Its Attributes dictionary is consumed as steps match
        /// keys, so later steps only see the keys that earlier steps left behind.
        /// </summary>
        protected PropertyDetail parsedProperty;

        /// <summary>
        /// A null dictionary set is replaced by an empty Dictionaries instance, so later lookups
        /// run against empty tables instead of throwing on null.
        /// </summary>
        public PropertyConverterBase(ParseSetting parseSetting, Dictionaries dics)
        {
            dic = dics;
            if (dic == null)
            {
                dic = new Dictionaries();
            }
           
            ParseSetting = parseSetting;
        }

        /// <summary>
        /// Advertiser from DB
        /// </summary>
        public Advertiser Advertiser { get; set; }

        /// <summary>
        /// Broker Contact from DB
        /// </summary>
        public Contact Broker { get; set; }

        /// <summary>
        /// Supplies SourceServerId, the Errors sink and the State counters. Every write to State in
        /// this class happens inside lock(ParseSetting.State).
        /// </summary>
        public ParseSetting ParseSetting { get; set; }

        /// <summary>
        /// Realty from DB
        /// </summary>
        public Realty Property { get; set; }

        /// <summary>
        /// Loads or creates the Realty, fills its fields from the parsed detail, and links an
        /// advertiser and a contact. Unmatched attributes are recorded as DictionaryErrors. The
        /// method does not call SaveChanges; the changes stay pending in the context it was given.
        /// </summary>
        public virtual Realty ConvertProperty(PropertyDetail propRead, DataScraperEntities context)
        {
            this.context = context;
            this.parsedProperty = propRead;
            // The copy is taken here because the parsing steps below delete entries from the live
            // Attributes dictionary.
            originalAttributes = new Dictionary<string, string>(this.parsedProperty.Attributes);
            DateTime start = DateTime.Now;
            // FirstOrDefault yields null when no row has this OwnId on this source server, which
            // selects the insert branch below.
            Property = context.RealtySet.Where(x => x.OwnId == parsedProperty.OwnID && x.SourceServerId == ParseSetting.SourceServerId).FirstOrDefault();
            DateTime dtLoad = DateTime.Now;
            // Only the time spent on the database lookup is added to DetailDBLoad.
            lock (ParseSetting.State)
            {
                ParseSetting.State.DetailDBLoad += (dtLoad - start);
            }

            // Insert branch. The new Realty is added to the context at once, so it will be
            // inserted when the context is saved. Advertiser and Broker are looked up only here;
            // on the update branch these properties keep whatever values they already had.
            if (Property == null)
            {
                Property = new Realty();
                Property.CreateDate = DateTime.Now;
                Property.RealtyProcess = (int?)RealtyProcess.NotPublished;
                context.RealtySet.Add(Property);
                lock (ParseSetting.State)
                {
                    ParseSetting.State.InsertedCount++;
                }
                start = DateTime.Now;
                Advertiser = context.AdvertiserSet.Where(x => x.OwnId == parsedProperty.AdvertiserOwnId && x.SourceServerId == ParseSetting.SourceServerId).FirstOrDefault();
                // The broker matches only when both Email and FirstName (compared with the scraped
                // FullName) are equal, within the same source server. parsedProperty.Broker must
                // not be null.
                Broker = context.ContactSet.Where(x => x.Email == parsedProperty.Broker.Email
                    && x.FirstName == parsedProperty.Broker.FullName
                    && x.SourceServerId == ParseSetting.SourceServerId).FirstOrDefault();

                dtLoad = DateTime.Now;
                lock (ParseSetting.State) { ParseSetting.State.DetailDBLoad += (dtLoad - start); }
            }
            else
            {
                lock (ParseSetting.State) { ParseSetting.State.UpdatedCount++; }
            }

            this.Property.CheckedDate = DateTime.Now;
            this.Property.Caption = parsedProperty.Caption;
            this.Property.Description = parsedProperty.Description;
            // DateTime.MinValue is the default passed in, so it means the modify date was not
            // found or did not parse. In that case the current time is used instead.
            this.Property.ModifyDate = this.GetPropertyValueFromParsedAttributes<DateTime>(SettingsConstants.GetPropertyName(() => Property.ModifyDate), null, DateTime.MinValue, true);
            if (Property.ModifyDate == DateTime.MinValue)
            {
                Property.ModifyDate = DateTime.Now;
            }
            Property.SourceUrl = parsedProperty.SourceUrl;
            Property.SourceServerId = ParseSetting.SourceServerId;
            Property.OwnId = parsedProperty.OwnID;
            Property.PictureUrls = parsedProperty.PicturesUrl;

            // Order matters. CheckMapGps runs unwrapped, so an exception there leaves
            // ConvertProperty. GetTypeId adds attribute ids that SetRealtyAttributes merges later.
            // The reflection step deletes the keys it sets before SetRealtyAttributes scans the
            // remaining keys.
            CheckMapGps(context);
            GetValueOfProperties(GetTypeId);
            GetValueOfProperties(GetOperationId);
            GetValueOfProperties(GetPrice);
            GetValueOfProperties(GetAddress);
            DateTime realtyProps = DateTime.Now;
            // Maps the remaining attribute keys onto Realty properties by name. Its duration is
            // tracked separately as DetailProperties.
            GetValueOfProperties(SetRealtyPropertiesByReflexion); ;
            DateTime realtyAttrs;
            // One timestamp ends the property timing and starts the attribute timing, so the two
            // intervals share a boundary.
            DateTime realtyPropsEnd = realtyAttrs = DateTime.Now;
            GetValueOfProperties(SetRealtyAttributes);
            DateTime realtyAttrsEnd = DateTime.Now;
            lock (ParseSetting.State)
            {
                ParseSetting.State.DetailProperties += (realtyPropsEnd - realtyProps);
                ParseSetting.State.DetailAttributes += (realtyAttrsEnd - realtyAttrs);
            }

            // An advertiser is only assigned while the realty has no AdvertiserId (null or 0). A
            // found Advertiser is preferred. Otherwise a placeholder named "unknown" is created,
            // but only when the scraped advertiser has both OwnID and SourceUrl. If neither
            // applies, Property.Advertiser is left as it was.
            if ((this.Property.AdvertiserId == null || this.Property.AdvertiserId == 0) && (Advertiser != null))
            {
                this.Property.Advertiser = Advertiser;
            }
            else if ((this.Property.AdvertiserId == null || this.Property.AdvertiserId == 0))
            {
                if (!string.IsNullOrEmpty(parsedProperty.Advertiser.OwnID) && !string.IsNullOrEmpty(parsedProperty.Advertiser.SourceUrl))
                {
                    this.Property.Advertiser = new Advertiser();
                    this.Property.Advertiser.Name = "unknown";
                    this.Property.Advertiser.SourceServerId = ParseSetting.SourceServerId;
                    this.Property.Advertiser.SourceUrl = parsedProperty.Advertiser.SourceUrl;
                    this.Property.Advertiser.OwnId = parsedProperty.Advertiser.OwnID;
                    this.Property.Advertiser.CreateDate = this.Property.Advertiser.ModifyDate = DateTime.Now;
                }
            }

            // With ContactId 0, the found Broker is reused, or a fresh Contact is created. With a
            // non-zero ContactId, the already linked Contact is updated in place by the
            // assignments below.
            if (this.Property.ContactId == 0 && Broker != null)
            {
                this.Property.Contact = Broker;
            }
            else if (this.Property.ContactId == 0 && Broker == null)
            {
                this.Property.Contact = new Contact();
                this.Property.Contact.CreateDate = DateTime.Now;
            }

            this.Property.Contact.Email = parsedProperty.Broker.Email;
            this.Property.Contact.FirstName = parsedProperty.Broker.FullName;
            this.Property.Contact.PhotoUrl = parsedProperty.Broker.PhotoUrl;
            this.Property.Contact.SourceServerId = ParseSetting.SourceServerId;
            this.Property.Contact.SourceUrl = parsedProperty.SourceUrl;

            // Joins the phones with commas and drops the trailing comma. For example,
            // ["111","222"] builds "111,222," and then becomes "111,222". An empty list leaves an
            // empty string.
            string phones = string.Empty;
            parsedProperty.Broker.Phones.ForEach(x => { phones += x + ","; });
            this.Property.Contact.Telephone = !string.IsNullOrEmpty(phones) ? phones.Remove(phones.Length - 1) : phones;

            this.Property.Contact.ModifyDate = DateTime.Now;
            // The contact is tied to the same advertiser as the realty, which may be null when no
            // advertiser was assigned above.
            this.Property.Contact.Advertiser = this.Property.Advertiser;

            // Keys listed as ignored are removed so they are not reported as unknown in the loop
            // below.
            foreach (var ignoredKey in dic.IgnoredListKey)
            {
                parsedProperty.Attributes.Remove(ignoredKey);
            }

            //Ulozeni vsech nalezenych parametru, ktere se nevyuzily pri parsovani do DB, pro doplneni do Slovniku,
            var attributesSaveStart = DateTime.Now;
            // Every attribute still present was not consumed by any step. Each one is queued as a
            // DictionaryErrors row with its value lower-cased and its key unchanged.
            foreach (var item in parsedProperty.Attributes)
            {
                this.context.DictionaryErrorsSet.Add(new DictionaryErrors() { DicKey = item.Key, DicValue = item.Value.ToLowerInvariant() });
            }
            DateTime attributesSaveEnd = DateTime.Now;
            lock (ParseSetting.State) { ParseSetting.State.DetailDBLoad += (attributesSaveEnd - attributesSaveStart); }

            return this.Property;
        }

        #region Parsing

        /// <summary>
        /// Runs only when the GPS text contains both "x=" and "y=". If the realty has no AddressId
        /// or no loaded Address, a new Address is created and added to the context. Each
        /// comma-separated piece is then parsed: a piece containing "x=" sets longitude, and any
        /// other piece that parses after "y=" is stripped sets latitude. For example,
        /// "x=14.42,y=50.08" splits into "x=14.42" and "y=50.08". Dots are turned into commas
        /// before double.TryParse, so the result follows the current culture's decimal separator.
        /// </summary>
        protected virtual void CheckMapGps(DataScraperEntities context)
        {
            if (!string.IsNullOrEmpty(this.parsedProperty.AdressMapGPS) && this.parsedProperty.AdressMapGPS.Contains("x=") && this.parsedProperty.AdressMapGPS.Contains("y="))
            {
                if (!Property.AddressId.HasValue || this.Property.Address == null)
                {
                    this.Property.Address = new Address();
                    context.AddressSet.Add(this.Property.Address);
                }
                double value = 0;
                foreach (var gps in this.parsedProperty.AdressMapGPS.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // When an "x=" piece fails to parse, it falls through to the else branch.
                    // There "y=" is not present to strip, so that parse fails too and neither
                    // coordinate changes.
                    if (gps.Contains("x=") && double.TryParse(gps.Replace("x=", String.Empty).Replace('.', ','), out value))
                    {
                        this.Property.Address.UirLongitude = value;
                    }
                    else if (double.TryParse(gps.Replace("y=", String.Empty).Replace('.', ','), out value))
                    {
                        this.Property.Address.UirLatitude = value;
                    }
                }
                // The address takes the realty caption as its name, so Caption must already be
                // set, which ConvertProperty does before calling this.
                this.Property.Address.Name = this.Property.Caption;
                Property.Address.IsAdvertiser = false;
            }
        }

        /// <summary>
        /// Uses the scraped Address when it is present. Otherwise the text comes from the attribute
        /// mapped to AddressText, and that attribute is removed when found. An empty result throws,
        /// and GetValueOfProperties records the exception as a parser error.
        /// </summary>
        protected virtual void GetAddress()
        {
            if (!string.IsNullOrEmpty(parsedProperty.Address))
            {
                Property.AddressText = parsedProperty.Address;
            }
            else
            {
                //vyhledani adresy z atributu
                Property.AddressText = GetPropertyValueFromParsedAttributes<string>(SettingsConstants.GetPropertyName(() => Property.AddressText), null, null, true);
            }

            if (string.IsNullOrEmpty(Property.AddressText))
            {
                throw new ArgumentException(string.Format("Nepovedlo se convertovat AddressText z hodnoty {0}.", parsedProperty.Address));
            }
        }

        /// <summary>
        /// Takes the Operation text, or the Caption when Operation is empty, and splits it into
        /// words. The first word, in order, that is a key of RealtyOperation gives an enum name,
        /// which is parsed into PropertyOperationValue. The attribute fallback runs only when both
        /// Operation and Caption are empty. If no non-zero OperationId results, the method throws.
        /// </summary>
        protected virtual void GetOperationId()
        {
            string operationSource = !string.IsNullOrEmpty(parsedProperty.Operation) ? parsedProperty.Operation : parsedProperty.Caption;
            if (!string.IsNullOrEmpty(operationSource))
            {
                string key;
                var operationWords = SettingsConstants.GetListByRegex(operationSource, @"\w+");
                string value;
                if (GetDicValueFromList(operationWords, dic.RealtyOperation, out value, out key))
                {
                    // Enum.Parse throws when the dictionary value is not a PropertyOperationValue
                    // name; that exception is caught by GetValueOfProperties.
                    Property.OperationId = (int)Enum.Parse(typeof(PropertyOperationValue), value);
                }
            }
            else
            {
                //property operation Id null, pokusime se dohledat hodnotu v atributech
                string findedProperty;
                if (FindRealtyPropertiesFromDictionary(SettingsConstants.GetPropertyName(() => Property.OperationId), out findedProperty, dic.RealtyOperation))
                {
                    Property.OperationId = (int)Enum.Parse(typeof(PropertyOperationValue), findedProperty);
                }
            }
            if (!Property.OperationId.HasValue || Property.OperationId == 0)
            {
                throw new ArgumentException(string.Format("Nepovedlo se convertovat OpertionID z hodnoty: {0}.", operationSource));
            }
        }

        /// <summary>
        /// Parses the price text in a fixed order: number, then currency, then unit, and whatever
        /// remains becomes PriceInfo. Each step returns the text with its match removed. When no
        /// price text was scraped, the same chain runs on the attribute mapped to PriceNum, and
        /// extra info is appended from an "info" attribute and from the PriceInfo attribute. The
        /// checks at the end throw when neither a number nor info was found, or when a positive
        /// price lacks a currency or unit.
        /// </summary>
        protected virtual void GetPrice()
        {
            Property.PriceInfo = string.Empty;
            string source = parsedProperty.Price;
            if (!string.IsNullOrEmpty(source))
            {
                if (!string.IsNullOrEmpty(source))
                {
                    source = TryParsePriceNum(source);
                }
                if (!string.IsNullOrEmpty(source))
                {
                    source = TryParsePriceCurrency(source);
                }
                if (!string.IsNullOrEmpty(source))
                {
                    source = TryParsePriceUnit(source);
                }
                if (!string.IsNullOrEmpty(source))
                {
                    TryParsePriceInfo(source);
                }
            }
            else
            {
                // When no attribute maps to PriceNum, this throws. The later info lookups are then
                // skipped, because the throw leaves the method.
                if (FindRealtyPropertiesFromDictionary(SettingsConstants.GetPropertyName(() => Property.PriceNum), out source))
                {
                    if (!string.IsNullOrEmpty(source))
                    {
                        source = TryParsePriceNum(source);
                    }
                    if (!string.IsNullOrEmpty(source))
                    {
                        source = TryParsePriceCurrency(source);
                    }
                    if (!string.IsNullOrEmpty(source))
                    {
                        source = TryParsePriceUnit(source);
                    }
                    if (!string.IsNullOrEmpty(source))
                    {
                        TryParsePriceInfo(source);
                        // A trailing ", " is added so further info can be appended; it is stripped
                        // again below if nothing follows.
                        if (!string.IsNullOrEmpty(Property.PriceInfo))
                        {
                            Property.PriceInfo += ", ";
                        }
                    }
                }
                else
                {
                    throw new ArgumentException(string.Format("Nepovedlo se načíst řádek s cenou na stránce {0}.", parsedProperty.SourceUrl));
                }

                //cena informace
                string dicKey;
                // Looks for a literal "info" key in the scraped attributes and consumes it when it
                // has a non-empty value.
                if (GetDicValueFromList(new List<string>() { "info" }, parsedProperty.Attributes, out source, out dicKey))
                {
                    Property.PriceInfo += source + ", ";
                    DeleteKeyFromParsedRealtyAttributes(dicKey);
                }
                if (FindRealtyPropertiesFromDictionary(SettingsConstants.GetPropertyName(() => Property.PriceInfo), out source))
                {
                    Property.PriceInfo += source;
                }
                // Removes the separator that was left after the last appended piece. For example,
                // "a, b, " becomes "a, b".
                if (!string.IsNullOrEmpty(Property.PriceInfo) && Property.PriceInfo.Length >= 2 && Property.PriceInfo.EndsWith(", "))
                {
                    Property.PriceInfo = Property.PriceInfo.Remove(Property.PriceInfo.Length - 2);
                }
            }

            // A price of 0 or null is accepted only when some PriceInfo text was found.
            if (Property.PriceNum.GetValueOrDefault() == 0 && string.IsNullOrEmpty(Property.PriceInfo))
            {
                throw new ArgumentException(string.Format("Nepovedlo se convertovat PriceNum a PriceInfo z hodnoty: {0}.", parsedProperty.Price));
            }

            if (Property.PriceNum > 0 && string.IsNullOrEmpty(this.Property.PriceCurrency))
            {
                throw new ArgumentException(string.Format("Nepovedlo se convertovat PriceCurrency z hornoty: {0}.", parsedProperty.Price));
            }

            if (Property.PriceNum > 0 && !Property.PriceUnitId.HasValue)
            {
                throw new ArgumentException(string.Format("Nepovedlo se convertovat PriceUnitId z hodnoty {0}.", parsedProperty.Price));
            }
        }

        /// <summary>
        /// Splits Type (or Caption) into words and looks for the first word that is a RealtyType
        /// key. When a type is found, the same words are searched again in a type-specific
        /// sub-dictionary: Flat uses "Disposition", Commercial uses "Commerce", and any other type
        /// uses its own enum name. A match adds an attribute id. Without a type match, the "Other"
        /// dictionary and then the "Commerce" dictionary can each set both the type and an
        /// attribute. A word list that is null or empty falls back to the attribute mapped to
        /// TypeId.
        /// </summary>
        protected virtual void GetTypeId()
        {
            var source = GetTypeIdSource();

            string key;
            string value;
            if (source != null && source.Count > 0)
            {
                //nalezeni jez se nachazi ve slovniku typu realit (byt, dum, pozemek, ...)
                if (GetDicValueFromList(source, dic.RealtyType, out value, out key))
                {
                    Property.TypeId = (int)Enum.Parse(typeof(PropertyTypeValue), value);
                    //podle typu reality se vyhledaji dalsi atributy, ktere se nachazeli v podslovnicich (napr dispozice, stavba, ...)
                    Dictionary<string, string> dicForAttributes;
                    if (Property.TypeId == (int)PropertyTypeValue.Flat)
                    {
                        dicForAttributes = dic.GetDictionary("Disposition");
                    }
                    else if (Property.TypeId == (int)PropertyTypeValue.Commercial)
                    {
                        dicForAttributes = dic.GetDictionary("Commerce");
                    }
                    else
                    {
                        dicForAttributes = dic.GetDictionary(((PropertyTypeValue)Property.TypeId.Value).ToString());
                    }
                    // A type with no matching sub-dictionary word still keeps its TypeId; only the
                    // extra attribute is skipped.
                    if (GetDicValueFromList(source, dicForAttributes, out value, out key))
                    {
                        gainedAttributesId.Add((int)Enum.Parse(typeof(PropertyAttributeValue), value));
                    }
                }
                else if (GetDicValueFromList(source, dic.GetDictionary("Other"), out value, out key))
                {
                    Property.TypeId = (int)PropertyTypeValue.Other;
                    gainedAttributesId.Add((int)Enum.Parse(typeof(PropertyAttributeValue), value));
                }
                else if (GetDicValueFromList(source, dic.GetDictionary("Commerce"), out value, out key))
                {
                    Property.TypeId = (int)PropertyTypeValue.Commercial;
                    gainedAttributesId.Add((int)Enum.Parse(typeof(PropertyAttributeValue), value));
                }
            }
            else
            {
                //property type Id null, pokusime se dohledat hodnotu v atributech
                string findedProperty;
                if (FindRealtyPropertiesFromDictionary(SettingsConstants.GetPropertyName(() => Property.TypeId), out findedProperty, dic.RealtyType))
                {
                    Property.TypeId = (int)Enum.Parse(typeof(PropertyTypeValue), findedProperty);
                }
            }
            if (!Property.TypeId.HasValue || Property.TypeId == 0)
            {
                // Joins the source words with "-" for the error message. A null source gives an
                // empty text.
                var res = string.Empty;
                (source ?? new List<string>()).ForEach(x => { res += x + "-"; });
                throw new ArgumentException(string.Format("Nepovedlo se convertovat TypeID z hodnoty: {0}.", res));
            }
        }

        /// <summary>
        /// Words are taken from Type, or from Caption when Type is empty. Derived converters can
        /// override this to feed GetTypeId from other text.
        /// </summary>
        protected virtual List<string> GetTypeIdSource()
        {
            string source = !string.IsNullOrEmpty(parsedProperty.Type) ? parsedProperty.Type : parsedProperty.Caption;
            return SettingsConstants.GetListByRegex(source, @"\w+");
        }

        /// <summary>
        /// Runs one parsing step and turns any exception into an entry in ParseSetting.Errors,
        /// keyed by the step's method signature and the page URL. Anything the step set before it
        /// failed stays on Property, and ConvertProperty moves on to the next step.
        /// </summary>
        protected virtual void GetValueOfProperties(System.Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                ParseSetting.Errors.Add(ErrorTypeEnum.Parser, action.Method.ToString(), e.Message, parsedProperty.SourceUrl, ParseSetting.SourceServerId);
            }
        }

        /// <summary>
        /// Fills a fixed list of Realty fields, each through GetPropertyValueFromParsedAttributes
        /// with deletion on. A field with no matching attribute is assigned null, which overwrites
        /// any earlier value.
        /// </summary>
        protected virtual void SetRealtyProperties()
        {
            Property.EnergyLabelEnum = (int?)GetPropertyValueFromParsedAttributes<EnergyLabel?>(SettingsConstants.GetPropertyName(() => Property.EnergyLabelEnum), null, null, true);
            Property.EnergyLabelValue = GetPropertyValueFromParsedAttributes<double?>(SettingsConstants.GetPropertyName(() => Property.EnergyLabelValue), null, null, true);
            Property.UsableArea = GetPropertyValueFromParsedAttributes<int?>(SettingsConstants.GetPropertyName(() => Property.UsableArea), null, null, true);
            Property.LandArea = GetPropertyValueFromParsedAttributes<int?>(SettingsConstants.GetPropertyName(() => Property.LandArea), null, null, true);
            Property.BuildUpArea = GetPropertyValueFromParsedAttributes<int?>(SettingsConstants.GetPropertyName(() => Property.BuildUpArea), null, null, true);
            Property.Cellar = GetPropertyValueFromParsedAttributes<bool?>(SettingsConstants.GetPropertyName(() => Property.Cellar), null, null, true);
            Property.FloorNum = GetPropertyValueFromParsedAttributes<int?>(SettingsConstants.GetPropertyName(() => Property.FloorNum), null, null, true);
            Property.FloorsNum = GetPropertyValueFromParsedAttributes<int?>(SettingsConstants.GetPropertyName(() => Property.FloorsNum), null, null, true);
            Property.Garage = GetPropertyValueFromParsedAttributes<bool?>(SettingsConstants.GetPropertyName(() => Property.Garage), null, null, true);
            Property.GarageCount = GetPropertyValueFromParsedAttributes<int?>(SettingsConstants.GetPropertyName(() => Property.GarageCount), null, null, true);
            Property.Loggia = GetPropertyValueFromParsedAttributes<bool?>(SettingsConstants.GetPropertyName(() => Property.Loggia), null, null, true);
            Property.LoggiaArea = GetPropertyValueFromParsedAttributes<int?>(SettingsConstants.GetPropertyName(() => Property.LoggiaArea), null, null, true);
            Property.ParkingLots = GetPropertyValueFromParsedAttributes<bool?>(SettingsConstants.GetPropertyName(() => Property.ParkingLots), null, null, true);
            Property.Terrace = GetPropertyValueFromParsedAttributes<bool?>(SettingsConstants.GetPropertyName(() => Property.Terrace), null, null, true);
            Property.TerraceArea = GetPropertyValueFromParsedAttributes<int?>(SettingsConstants.GetPropertyName(() => Property.TerraceArea), null, null, true);
            Property.AcceptanceYear = GetPropertyValueFromParsedAttributes<int?>(SettingsConstants.GetPropertyName(() => Property.AcceptanceYear), null, null, true);
            Property.Annuity = GetPropertyValueFromParsedAttributes<int?>(SettingsConstants.GetPropertyName(() => Property.Annuity), null, null, true);
            Property.BalconyArea = GetPropertyValueFromParsedAttributes<int?>(SettingsConstants.GetPropertyName(() => Property.BalconyArea), null, null, true);
            Property.Balcony = GetPropertyValueFromParsedAttributes<bool?>(SettingsConstants.GetPropertyName(() => Property.Balcony), null, null, true);
            Property.Basin = GetPropertyValueFromParsedAttributes<bool?>(SettingsConstants.GetPropertyName(() => Property.Basin), null, null, true);
            Property.BasinArea = GetPropertyValueFromParsedAttributes<int?>(SettingsConstants.GetPropertyName(() => Property.BasinArea), null, null, true);
            Property.Beds = GetPropertyValueFromParsedAttributes<int?>(SettingsConstants.GetPropertyName(() => Property.Beds), null, null, true);
            Property.BeginningDate = GetPropertyValueFromParsedAttributes<DateTime?>(SettingsConstants.GetPropertyName(() => Property.BeginningDate), null, null, true);
            Property.CeilingHeight = GetPropertyValueFromParsedAttributes<double?>(SettingsConstants.GetPropertyName(() => Property.CeilingHeight), null, null, true);
            Property.CellarArea = GetPropertyValueFromParsedAttributes<int?>(SettingsConstants.GetPropertyName(() => Property.CellarArea), null, null, true);
            Property.EasyAccess = GetPropertyValueFromParsedAttributes<bool?>(SettingsConstants.GetPropertyName(() => Property.EasyAccess), null, null, true);
            Property.Elevator = GetPropertyValueFromParsedAttributes<bool?>(SettingsConstants.GetPropertyName(() => Property.Elevator), null, null, true);
            Property.Equipment = GetPropertyValueFromParsedAttributes<bool?>(SettingsConstants.GetPropertyName(() => Property.Equipment), null, null, true);
            Property.FinishDate = GetPropertyValueFromParsedAttributes<DateTime?>(SettingsConstants.GetPropertyName(() => Property.FinishDate), null, null, true);
            Property.FirstTourDate = GetPropertyValueFromParsedAttributes<DateTime?>(SettingsConstants.GetPropertyName(() => Property.FirstTourDate), null, null, true);
            Property.FlatsNumber = GetPropertyValueFromParsedAttributes<int?>(SettingsConstants.GetPropertyName(() => Property.FlatsNumber), null, null, true);
            Property.FloorArea = GetPropertyValueFromParsedAttributes<int?>(SettingsConstants.GetPropertyName(() => Property.FloorArea), null, null, true);
            Property.FreeFlats = GetPropertyValueFromParsedAttributes<int?>(SettingsConstants.GetPropertyName(() => Property.FreeFlats), null, null, true);
            Property.FreeOffices = GetPropertyValueFromParsedAttributes<int?>(SettingsConstants.GetPropertyName(() => Property.FreeOffices), null, null, true);
            Property.GardenArea = GetPropertyValueFromParsedAttributes<int?>(SettingsConstants.GetPropertyName(() => Property.GardenArea), null, null, true);
            Property.Garret = GetPropertyValueFromParsedAttributes<bool?>(SettingsConstants.GetPropertyName(() => Property.Garret), null, null, true);
            Property.HouseCount = GetPropertyValueFromParsedAttributes<int?>(SettingsConstants.GetPropertyName(() => Property.HouseCount), null, null, true);
            Property.Mortage = GetPropertyValueFromParsedAttributes<bool?>(SettingsConstants.GetPropertyName(() => Property.Mortage), null, null, true);
            Property.MortagePercent = GetPropertyValueFromParsedAttributes<double?>(SettingsConstants.GetPropertyName(() => Property.MortagePercent), null, null, true);
            Property.NoliveTotalArea = GetPropertyValueFromParsedAttributes<int?>(SettingsConstants.GetPropertyName(() => Property.NoliveTotalArea), null, null, true);
            Property.ObjectAge = GetPropertyValueFromParsedAttributes<int?>(SettingsConstants.GetPropertyName(() => Property.ObjectAge), null, null, true);
            Property.ObjectCount = GetPropertyValueFromParsedAttributes<int?>(SettingsConstants.GetPropertyName(() => Property.ObjectCount), null, null, true);
            Property.Offices = GetPropertyValueFromParsedAttributes<int?>(SettingsConstants.GetPropertyName(() => Property.Offices), null, null, true);
            Property.OfficesArea = GetPropertyValueFromParsedAttributes<int?>(SettingsConstants.GetPropertyName(() => Property.OfficesArea), null, null, true);
            Property.Parking = GetPropertyValueFromParsedAttributes<int?>(SettingsConstants.GetPropertyName(() => Property.Parking), null, null, true);
            Property.Personal = GetPropertyValueFromParsedAttributes<bool?>(SettingsConstants.GetPropertyName(() => Property.Personal), null, null, true);
            Property.ProductionArea = GetPropertyValueFromParsedAttributes<int?>(SettingsConstants.GetPropertyName(() => Property.ProductionArea), null, null, true);
            Property.ReadyDate = GetPropertyValueFromParsedAttributes<DateTime?>(SettingsConstants.GetPropertyName(() => Property.ReadyDate), null, null, true);
            Property.ReconstructionYear = GetPropertyValueFromParsedAttributes<int?>(SettingsConstants.GetPropertyName(() => Property.ReconstructionYear), null, null, true);
            Property.SaleDate = GetPropertyValueFromParsedAttributes<DateTime?>(SettingsConstants.GetPropertyName(() => Property.SaleDate), null, null, true);
            Property.ShopArea = GetPropertyValueFromParsedAttributes<int?>(SettingsConstants.GetPropertyName(() => Property.ShopArea), null, null, true);
            Property.Shops = GetPropertyValueFromParsedAttributes<int?>(SettingsConstants.GetPropertyName(() => Property.Shops), null, null, true);
            Property.StoreArea = GetPropertyValueFromParsedAttributes<int?>(SettingsConstants.GetPropertyName(() => Property.StoreArea), null, null, true);
            Property.UndergroundFloors = GetPropertyValueFromParsedAttributes<int?>(SettingsConstants.GetPropertyName(() => Property.UndergroundFloors), null, null, true);
            Property.UsableGroundArea = GetPropertyValueFromParsedAttributes<int?>(SettingsConstants.GetPropertyName(() => Property.UsableGroundArea), null, null, true);
            Property.WorkshopArea = GetPropertyValueFromParsedAttributes<int?>(SettingsConstants.GetPropertyName(() => Property.WorkshopArea), null, null, true);
            Property.AdvertiserContractId = GetPropertyValueFromParsedAttributes<string>(SettingsConstants.GetPropertyName(() => Property.AdvertiserContractId), null, null, true);
        }

        /// <summary>
        /// For each scraped key, RealtyProperties gives a Realty property name, which is looked up
        /// by reflection. If the value cannot be set as that property's type, a sibling property
        /// named with an "Area" suffix is tried. For example, a bool property whose text holds an
        /// area can land in its Area sibling. The key is removed only when one of the two sets
        /// succeeds, so unparsed keys stay for later steps and for DictionaryErrors.
        /// </summary>
        protected virtual void SetRealtyPropertiesByReflexion()
        {
            foreach (var key in SettingsConstants.GetDicKeysForLooked(parsedProperty.Attributes, ""))
            {
                var realtyPropertyName = SettingsConstants.GetDicValue(key, dic.RealtyProperties);
                if (!string.IsNullOrEmpty(realtyPropertyName))
                {
                    var propInfo = Property.GetType().GetProperty(realtyPropertyName);
                    if (propInfo != null)
                    {
                        var val = SettingsConstants.GetDicValue(key, parsedProperty.Attributes);
                        if (!SetRealtyProperty(propInfo, val))
                        {
                            //nastave se vymera, pokud se pokousi nastavit numericky i stringove hodnotu typu property
                            var propInfoArea = Property.GetType().GetProperty(realtyPropertyName + "Area");
                            if (propInfoArea != null && SetRealtyProperty(propInfoArea, val))
                            {
                                DeleteKeyFromParsedRealtyAttributes(key);
                            }
                        }
                        else
                        {
                            DeleteKeyFromParsedRealtyAttributes(key);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses the longest currency key found anywhere in the text. The key itself, not its
        /// dictionary value, is stored as PriceCurrency. Every occurrence of it is removed, and the
        /// trimmed remainder is returned.
        /// </summary>
        protected virtual string TryParsePriceCurrency(string price)
        {
            string found = string.Empty;
            if (FindSubstringFromListOfDicKeys(price, dic.RealtyPriceCurrencyValue, out found))
            {
                this.Property.PriceCurrency = found;
                price = price.Replace(found, "");
            }
            return price.Trim();
        }

        /// <summary>
        /// Whatever is left after number, currency and unit is stored as PriceInfo, with one
        /// leading "/" stripped. This replaces, rather than appends to, any earlier PriceInfo.
        /// </summary>
        protected virtual void TryParsePriceInfo(string price)
        {
            if (price.StartsWith("/"))
            {
                price = price.Substring(1).Trim();
            }
            this.Property.PriceInfo = price;
        }

        /// <summary>
        /// Takes the first digit run, which may contain single spaces. For "2 500 000 abc", that
        /// run is "2 500 000 "; it is removed from the text and parsed without spaces as 2500000. A
        /// run too large for Int32 fails TryParse, which leaves PriceNum unchanged while the digits
        /// are still removed from the text.
        /// </summary>
        protected virtual string TryParsePriceNum(string price)
        {
            string priceNumRegex = @"(\d[ ]?)+";
            var matches = SettingsConstants.GetListByRegex(price, priceNumRegex);
            if (matches != null && matches.Count > 0)
            {
                price = price.Replace(matches[0], "");
                int priceNum = 0;
                if (Int32.TryParse(matches[0].Replace(" ", ""), out priceNum))
                {
                    this.Property.PriceNum = priceNum;
                }
            }
            return price.Trim();
        }

        /// <summary>
        /// Unlike currency, the unit's dictionary value, not the matched key, is parsed into a
        /// PriceUnitValue enum. The matched key is then removed from the text.
        /// </summary>
        protected virtual string TryParsePriceUnit(string price)
        {
            string found = string.Empty;
            if (FindSubstringFromListOfDicKeys(price, dic.RealtyPriceUnitValue, out found))
            {
                this.Property.PriceUnitId = (int)Enum.Parse(typeof(PriceUnitValue), dic.RealtyPriceUnitValue[found]);
                price = price.Replace(found, "");
            }
            return price.Trim();
        }

        #endregion Parsing

        #region Private Methods

        /// <summary>
        /// Odstrani dicKey-value atribut z atributu naparsovaneho detailu.
        /// </summary>
        /// <param name="dicKey"></param>
        private void DeleteKeyFromParsedRealtyAttributes(string dicKey)
        {
            // Dictionary.Remove returns false for a missing key, so deleting a key that was
            // already consumed is harmless.
            parsedProperty.Attributes.Remove(dicKey);
        }

        /// <summary>
        /// Z atributu naparsovaného detailu se nalezne hodnotu attributu dle kategorie z parametru lookedProperty. Všechny klíče, které odpovídají kategori musi mít v dictionaru RealtyProperties hodnotu lookedProperty.
        /// Smazávání dicKey-value atributu z atributu naparsovaného detailu až potom, kdy byl hodnota nalezena v parametru dictionary.
        /// </summary>
        /// <param name="lookedPropertyName">Nazev kategorie</param>
        /// <param name="result"></param>
        /// <param name="dictionary">Z tohoto dictionaru se dohledava, jse-li v  nalezene hodnotě přiřazena nějaká možná kategorie.</param>
        /// <returns></returns>
        private bool FindRealtyPropertiesFromDictionary(string lookedPropertyName, out string result, Dictionary<string, string> dictionary = null)
        {
            result = string.Empty;

            //nalezeni vsech klicu, pokud klic je takovy, ktery se nachazi v podslovniku atributu u lookedProperty
            string dicKey = string.Empty;
            // Collects every key that RealtyProperties maps to the looked-for name, then takes the
            // first of them present in the scraped attributes with a non-empty value. With a
            // dictionary, the lower-cased value must be one of its keys, and result is the mapped
            // value. Without one, the raw value is returned. The attribute is deleted only on
            // success, so a value missing from the dictionary stays for DictionaryErrors.
            var lookedKeys = SettingsConstants.GetDicKeysForLooked(this.dic.RealtyProperties, lookedPropertyName);
            string value;
            if (GetDicValueFromList(lookedKeys, parsedProperty.Attributes, out value, out dicKey))
            {
                string tempKey;

                //je-li v získané a převedené hodnotě hledaná atribut
                bool found = false;
                if (dictionary != null)
                {
                    if (GetDicValueFromList(new List<string>() { value.ToLowerInvariant() }, dictionary, out result, out tempKey))
                    {
                        found = true;
                    }
                }
                if (dictionary == null)
                {
                    result = value;
                    found = true;
                }

                //pokud je, pak se smažou key value
                if (found)
                {
                    DeleteKeyFromParsedRealtyAttributes(dicKey);
                    return true;
                }
            }
            return false;
        }

        private bool FindSubstringFromListOfDicKeys(string text, Dictionary<string, string> dictionary, out string found)
        {
            found = string.Empty;
            // Keys are tried longest first so that a longer key containing a shorter one wins. For
            // example, with keys "ab" and "abc", the text "xabc" yields "abc". An empty dictionary
            // returns false with found empty.
            var list = dictionary.Select(x => x.Key).OrderByDescending(x => x.Length).ToList();
            foreach (var item in list)
            {
                if (text.Contains(item))
                {
                    found = item;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Vrací list options z aktuálních atributu ParsedRealtyAttributes dle hodnoty lookedKey atributu, ktery musí být definován v RealtyAttributeGroups slovniku.
        /// Vždy hleda pouze dle 1 dicKey atributu, pokud nalezne pak aktualizuje atribut ParsedRealtyAttributes
        /// </summary>
        /// <param name="lookedDicKey"></param>
        /// <param name="attribute"></param>
        /// <param name="deleteIfFound"></param>
        /// <returns></returns>
        private bool GetAttributeValue(string lookedDicKey, out List<string> attribute, bool deleteIfFound = true)
        {
            // The key must appear in RealtyAttributeGroups, whose value names the sub-dictionary
            // used to read it. The scraped value is split on commas, and each piece that maps in
            // that group adds an enum name. The key is removed only when at least one piece
            // matched. When none matched, an error is logged and the key stays in the attributes.
            attribute = new List<string>();
            if (!string.IsNullOrEmpty(lookedDicKey))
            {
                //dohledani v Slovníku identifikátor (group)
                string dicKey;
                string group;
                if (GetDicValueFromList(new List<string>() { lookedDicKey }, dic.RealtyAttributeGroups, out group, out dicKey))
                {
                    var value = SettingsConstants.GetDicValue(lookedDicKey, parsedProperty.Attributes);
                    var values = value.Split(',').ToList();

                    //dohledani v získaném slovníku stavby group dle hodnoty value
                    string findedValue;
                    foreach (var val in values)
                    {
                        if (GetDicValueFromList(new List<string>() { val }, dic.GetDictionary(group), out findedValue, out dicKey))
                        {
                            attribute.Add(findedValue);
                        }
                    }

                    if (attribute.Count > 0)
                    {
                        if (deleteIfFound)
                        {
                            parsedProperty.Attributes.Remove(lookedDicKey);
                        }
                        return true;
                    }
                    else
                    {
                        ParseSetting.Errors.Add(ErrorTypeEnum.ConverterAttributeValue, "AttributeValue", string.Format("Nepodařilo se získat enum hodnotu attributu: {0}({1}) {2}(?)", lookedDicKey, group, value), parsedProperty.SourceUrl, ParseSetting.SourceServerId);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first item, in list order, whose lookup gives a non-empty value, together
        /// with that item as the key. On failure dicKey is empty and dicValue holds the last
        /// lookup's empty or null result.
        /// </summary>
        private bool GetDicValueFromList(List<string> list, Dictionary<string, string> dictionary, out string dicValue, out string dicKey)
        {
            dicValue = string.Empty;
            dicKey = string.Empty;
            foreach (var item in list)
            {
                dicValue = SettingsConstants.GetDicValue(item, dictionary);
                if (!string.IsNullOrEmpty(dicValue))
                {
                    dicKey = item;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Finds the first attribute whose key RealtyProperties maps to the property name, and
        /// converts it with ParseValue using the given format and default. Deletion depends only on
        /// the result being non-null. For a non-nullable T such as DateTime, the key is removed
        /// even when the result is the default; that is how ModifyDate's MinValue signals a failed
        /// parse.
        /// </summary>
        private T GetPropertyValueFromParsedAttributes<T>(string lookedPropertyName, string format = null, T defaultValue = default(T), bool deleteIfFound = true)
        {
            T result = defaultValue;
            if (!string.IsNullOrEmpty(lookedPropertyName))
            {
                //nalezeni vsech klicu, pokud klic je takovy, ktery se nachazi v atributech
                var lookedKeys = SettingsConstants.GetDicKeysForLooked(this.dic.RealtyProperties, lookedPropertyName);
                string value;
                string dicKey;
                if (GetDicValueFromList(lookedKeys, parsedProperty.Attributes, out value, out dicKey))
                {
                    result = value.ParseValue<T>(format, defaultValue, lookedPropertyName);

                    //pokud je hodnota nalezena, pak se smaze z atributu
                    if (deleteIfFound && result != null)
                    {
                        DeleteKeyFromParsedRealtyAttributes(dicKey);
                    }
                }
            }
            return result;
        }

        private void SetRealtyAttributes()
        {
            // Snapshot of the attribute ids already linked, taken before any are added, so the add
            // and remove passes below compare against the stored state.
            var currentRealtyAttributes = Property.RealtyAttribute.Select(x => x.AttributeId).ToList();
            //nalezeni vsech atributu, ktere se nachazeji v dictionary a prirazeni do naparsovaneho RealtyAttributes (tridnich Properites), kromě RealtyAttributeGroups
            List<string> found;
            List<string> finds = new List<string>();
            // Every remaining scraped key is tried as a grouped attribute, and each matched key is
            // consumed.
            foreach (var key in SettingsConstants.GetDicKeysForLooked(parsedProperty.Attributes, ""))
            {
                if (GetAttributeValue(key, out found))
                {
                    finds.AddRange(found);
                }
            }

            //nalezené atributy získané z control group
            finds.ForEach(x => { gainedAttributesId.Add((int)Enum.Parse(typeof(PropertyAttributeValue), x)); });
            // Merges the ids from the type step with the grouped ones and removes duplicates. Each
            // enum name must parse as PropertyAttributeValue, or Enum.Parse throws and the step
            // stops.
            gainedAttributesId = gainedAttributesId.Distinct().ToList();

            //prida realty atributy
            foreach (var attrId in gainedAttributesId)
            {
                // Only ids not yet linked are added, which keeps each AttributeId at most once per
                // realty.
                if (!currentRealtyAttributes.Contains(attrId))
                {
                    Property.RealtyAttribute.Add(new RealtyAttribute() { AttributeId = attrId, Realty = this.Property });
                }
            }

            //odstrani se zastaralé atributy
            foreach (var attrId in currentRealtyAttributes)
            {
                // Previously linked ids missing from this scrape are removed through the context
                // set.
                if (!gainedAttributesId.Contains(attrId))
                {
                    var foundAttribute = Property.RealtyAttribute.Where(x => x.AttributeId == attrId).FirstOrDefault();
                    context.RealtyAttributeSet.Remove(foundAttribute);
                }
            }
        }

        /// <summary>
        /// A nullable property's type name is "Nullable`1", which contains "null" when lower-cased,
        /// so the first generic argument's name is used instead. For example, int? becomes "Int32".
        /// Type names outside the switch return false, so those properties are never set by
        /// reflection.
        /// </summary>
        private bool SetRealtyProperty(System.Reflection.PropertyInfo pInfo, string value)
        {
            string typeName = pInfo.PropertyType.Name;
            if (typeName.ToLowerInvariant().Contains("null"))
            {
                typeName = pInfo.PropertyType.GenericTypeArguments[0].Name;
            }

            switch (typeName)
            {
                case "String":
                    return SetRealtyPropertyInner<string>(pInfo, value);
                case "Decimal":
                    return SetRealtyPropertyInner<decimal?>(pInfo, value);
                case "Double":
                    return SetRealtyPropertyInner<double?>(pInfo, value);
                case "Int32":
                    return SetRealtyPropertyInner<int?>(pInfo, value);
                case "Boolean":
                    return SetRealtyPropertyInner<bool?>(pInfo, value);
                case "DateTime":
                    return SetRealtyPropertyInner<DateTime?>(pInfo, value);
                case "EnergyLabel":
                    return SetRealtyPropertyInner<EnergyLabel?>(pInfo, value);
                default:
                    return false;
            }
        }

        /// <summary>
        /// The value is set only when ParseValue gives a non-null result. The nullable type
        /// arguments used by SetRealtyProperty have default null, so the caller can fall back to
        /// the Area property.
        /// </summary>
        private bool SetRealtyPropertyInner<T>(System.Reflection.PropertyInfo pInfo, string value)
        {
            T retVal = value.ParseValue<T>(null, default(T), pInfo.Name);
            if (retVal != null)
            {
                pInfo.SetValue(this.Property, retVal);
                return true;
            }
            return false;
        }

        #endregion Private Methods
    }
}
