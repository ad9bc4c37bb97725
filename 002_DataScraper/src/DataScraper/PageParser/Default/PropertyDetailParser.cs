/*
 * Builds a PropertyDetail for a listing detail page, with its broker and advertiser, from the
 * XPath and regex rules in a ParseSetting. GetDetail creates the result and its nested broker and
 * advertiser objects, then runs each field step through PropertyDetailDo, which records any
 * exception in the setting's error list and moves on, so one bad field doesn't stop the rest. The
 * property ID comes from the URL and is read even without a page; the advertiser step copies one
 * ID into the property, the advertiser and the broker. Steps are virtual so that site-specific
 * subclasses can rework single fields.
 */
namespace MeltaNor.JalnoZo.vDataScraper.DataScraper.PageParser.Default
{
    #region Using Directives

    using System;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    using System.Text;
    using DataClasses;
    using Enums;
    using Extensions;
    using HtmlAgilityPack;
    using Settings;
    using MeltaNor.JalnoZo.vDataScraper.Business.Enums;
    using MeltaNor.JalnoZo.vDataScraper.DataScraper.Base;

    #endregion

    internal class PropertyDetailParser : PageParserBase
    {
        #region Fields

        /// <summary>
        /// Supplies all the XPath and regex rules, the encoding name and the error list that failed
        /// steps write to.
        /// </summary>
        private ParseSetting setting;

        #endregion

        #region Constructors and Destructors

        public PropertyDetailParser(ParseSetting setting)
        {
            this.setting = setting;
        }

        /// <summary>
        /// When no encoding is passed, the one named by setting.Encoding is used, which is utf-8
        /// unless the loaded setting says otherwise.
        /// </summary>
        public PropertyDetailParser(string url, ParseSetting setting, Encoding defaultEncoding = null)
            : base(url, defaultEncoding ?? Encoding.GetEncoding(setting.Encoding))
        {
            this.setting = setting;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Replaced by a fresh instance on each GetDetail call; all the field steps write into it.
        /// </summary>
        protected PropertyDetail Property { get; set; }

        #endregion

        #region Public Methods

        public PropertyDetail GetDetail()
        {
            this.Property = new PropertyDetail();
            // Broker and Advertiser must exist before the steps run, since several steps set their
            // members directly.
            this.Property.Broker = new BrokerDetail();
            this.Property.Advertiser = new ClientDetail();
            this.Property.SourceUrl = this.Url;

            // Taken from the URL, so it is attempted even when no document was loaded.
            this.PropertyDetailDo(this.GetPropertyId);
            if (this.Page != null && this.Page.DocumentNode != null)
            {
                this.PropertyDetailDo(this.GetPropertyCaption);
                this.PropertyDetailDo(this.GetPropertyDescription);
                this.PropertyDetailDo(this.GetPropertyPrice);
                this.PropertyDetailDo(this.GetPropertyAddress);
                this.PropertyDetailDo(this.GetPropertyOperationId);
                this.PropertyDetailDo(this.GetPropertyTypeId);
                this.PropertyDetailDo(this.GetPropertyAttributes);
                this.PropertyDetailDo(this.GetBrokerImgUrl);
                this.PropertyDetailDo(this.GetBrokerFullName);
                this.PropertyDetailDo(this.GetBrokerEmail);
                this.PropertyDetailDo(this.GetBrokerPhones);
                this.PropertyDetailDo(this.GetPropertyAdvertiserId);
                this.PropertyDetailDo(this.GetMapGps);
                this.PropertyDetailDo(this.GetPicCollection);
            }

            return this.Property;
        }

        #endregion

        #region Methods

        protected virtual void GetBrokerEmail()
        {
            this.Property.Broker.Email = this.GetStringFromXPathCollection(
                this.setting.Broker.EmailXPath, SettingsConstants.GetPropertyName(() => this.Property.Broker.Email));
        }

        protected virtual void GetBrokerFullName()
        {
            this.Property.Broker.FullName = this.GetStringFromXPathCollection(
                this.setting.Broker.NameXPath, SettingsConstants.GetPropertyName(() => this.Property.Broker.FullName));
        }

        protected virtual void GetBrokerImgUrl()
        {
            var url = this.GetStringFromXPathCollection(
                this.setting.Broker.ImgUrlXPath, SettingsConstants.GetPropertyName(() => this.Property.Broker.PhotoUrl));

            // The photo address is passed through GetAnchor before it is stored, as with the other
            // link values.
            this.Property.Broker.PhotoUrl = this.GetAnchor(url);
        }

        protected virtual void GetBrokerPhones()
        {
            var phones = this.GetStringFromXPathCollection(
                this.setting.Broker.PhonesXPath, SettingsConstants.GetPropertyName(() => this.Property.Broker.Phones), true);

            if (!string.IsNullOrEmpty(phones))
            {
                // Follows the same rule as the advertiser phones: comma pieces are cleaned and
                // matched with the first PhonesXPath entry's regex, with Distinct applied per
                // piece only.
                foreach (var phone in phones.Split(','))
                {
                    var phonesTmp = SettingsConstants.GetListByRegex(phone.PrepareStringToParsePhone(), this.setting.Broker.PhonesXPath[0].RegEx);

                    if (phonesTmp.Count > 0)
                    {
                        this.Property.Broker.Phones.AddRange(phonesTmp.Distinct());
                    }
                }
            }

            // Having no broker phone at all fails this step, so the page gets an error entry
            // naming the configured XPaths.
            if (this.Property.Broker.Phones.Count == 0)
            {
                throw new ArgumentException(
                    string.Format(
                        "Nepovedlo se načíst telefon makléře ze stránky {0}, hodnota nastavení {1}",
                        this.Url,
                        this.setting.Broker.PhonesXPath.ToStringExt()));
            }
        }

        protected virtual void GetMapGps()
        {
            var map = this.GetStringFromXPathCollection(
                this.setting.Property.AddressMapGpsXPath, SettingsConstants.GetPropertyName(() => this.Property.AdressMapGPS));
            // The regex path is used only when there is text and the first AddressMapGpsXPath
            // entry has a regex; otherwise the raw text is stored.
            if (!string.IsNullOrEmpty(map)
                && (this.setting.Property.AddressMapGpsXPath != null && this.setting.Property.AddressMapGpsXPath.Count > 0)
                && !string.IsNullOrEmpty(this.setting.Property.AddressMapGpsXPath[0].RegEx))
            {
                var gps = SettingsConstants.GetListByRegex(map, this.setting.Property.AddressMapGpsXPath[0].RegEx);

                // Each match is appended to the current value with a trailing comma, e.g. matches
                // 50.08 and 14.42 append the text 50.08,14.42 with a comma after each number.
                gps.ForEach(x => this.Property.AdressMapGPS += x + ",");
            }
            else
            {
                this.Property.AdressMapGPS = map;
            }
        }

        protected virtual void GetPicCollection()
        {
            // All spaces are stripped from the joined picture text; a null result makes Replace
            // throw, which PropertyDetailDo records.
            this.Property.PicturesUrl = this.GetStringFromXPathCollection(
                this.setting.Property.PictureCollectionXPath, SettingsConstants.GetPropertyName(() => this.Property.PicturesUrl)).Replace(" ", string.Empty);
        }

        protected virtual void GetPropertyAddress()
        {
            this.Property.Address = this.GetStringFromXPathCollection(
                this.setting.Property.AddressXPath, SettingsConstants.GetPropertyName(() => this.Property.Address));
        }

        protected virtual void GetPropertyAdvertiserId()
        {
            var advertiserHref = this.GetStringFromXPathCollection(
                this.setting.Property.AdvertiserIdXPath, SettingsConstants.GetPropertyName(() => this.Property.AdvertiserOwnId));

            if (!string.IsNullOrEmpty(advertiserHref))
            {
                // Only the advertiser's SourceUrl is resolved through GetAnchor; the ID regex
                // below runs on the raw href.
                var url = this.GetAnchor(advertiserHref);
                this.Property.Advertiser.SourceUrl = url;
            }

            // The regex is read from the first AdvertiserIdXPath entry, so at least one entry must
            // be configured or this step fails.
            var id = SettingsConstants.GetStringByRegex(advertiserHref, this.setting.Property.AdvertiserIdXPath[0].RegEx);

            if (id.Length > 0)
            {
                this.Property.AdvertiserOwnId = id;
                this.Property.Advertiser.OwnID  = id;
                this.Property.Broker.AdvertiserOwnId = id;
            }

            // Fails when no ID was extracted, which can leave SourceUrl set with no IDs.
            if (string.IsNullOrEmpty(this.Property.AdvertiserOwnId))
            {
                throw new ArgumentException(
                    string.Format(
                        "Nepovedlo se načíst ID klienta na stránce {0} s parametry {1}",
                        this.Url,
                        this.setting.Property.AdvertiserIdXPath.ToStringExt()));
            }
        }

        protected virtual void GetPropertyAttributes()
        {
            // Container settings are tried in list order; an empty list skips the loop and goes
            // straight to the check below.
            foreach (var attributesContainerXPath in this.setting.Property.AttributesContainerXPath)
            {
                switch (attributesContainerXPath.Method)
                {
                    // Only the GetHtmlNodes method fills attributes: GetAttributes reads each
                    // matched container node with the entry's name and value XPaths, and its
                    // result replaces any earlier one. The other methods leave Attributes as it
                    // was.
                    case
                        ParserMethod.GetHtmlNodes:
                        this.Property.Attributes = this.GetAttributes(
                            this.GetHtmlNodes(attributesContainerXPath.XPath, null),
                            attributesContainerXPath.AttrNameXPath,
                            attributesContainerXPath.AttrValueXPath);
                        break;
                    case
                        ParserMethod.GetInnerTextFromHtmlNode:
                        break;
                    case
                        ParserMethod.GetHtmlNode:
                        break;
                    case ParserMethod.GetInnerHtmlFromHtmlNode:
                        break;
                    case
                        ParserMethod.GetAttributeFromHtmlNode:
                        break;
                }

                // Stops at the first container setting that produced attributes, so later entries
                // serve as fallbacks.
                if (this.Property.Attributes.Count > 0)
                {
                    break;
                }
            }

            // Reaching this point with nothing means every configured container failed, which is
            // recorded as an error for the page.
            if (this.Property.Attributes.Count == 0)
            {
                throw new ArgumentException(
                    string.Format(
                        "Nepovedlo se načíst žádný Attributes na stránce {0} s parametry {1}",
                        this.Url,
                        this.setting.Property.AttributesContainerXPath.ToStringExt()));
            }
        }

        protected virtual void GetPropertyCaption()
        {
            this.Property.Caption = this.GetStringFromXPathCollection(
                this.setting.Property.CaptionXPath, SettingsConstants.GetPropertyName(() => this.Property.Caption));
        }

        protected virtual void GetPropertyDescription()
        {
            this.Property.Description = this.GetStringFromXPathCollection(
                this.setting.Property.DescriptionXPath, SettingsConstants.GetPropertyName(() => this.Property.Description));
        }

        protected virtual void GetPropertyId()
        {
            // The ID is matched against the URL, not the document; an empty match throws and
            // leaves OwnID unset.
            var id = SettingsConstants.GetStringByRegex(this.Url, this.setting.Property.PropertyDetailIdMatchRegEx);

            if (id.Length > 0)
            {
                this.Property.OwnID = id;
            }
            else
            {
                throw new ArgumentException(
                    string.Format(
                        "Nepovedlo se načíst ID na stránce {0} regexem {1}",
                        this.Url,
                        this.setting.Property.PropertyDetailIdMatchRegEx));
            }
        }

        protected virtual void GetPropertyOperationId()
        {
            this.Property.Operation = this.GetStringFromXPathCollection(
                this.setting.Property.OperationXPath, SettingsConstants.GetPropertyName(() => this.Property.Operation));
        }

        protected virtual void GetPropertyPicturesUrl()
        {
        }

        protected virtual void GetPropertyPrice()
        {
            // Kept as the text that GetStringFromXPathCollection returns; no number parsing
            // happens here.
            this.Property.Price = this.GetStringFromXPathCollection(
                this.setting.Property.PriceXPath, SettingsConstants.GetPropertyName(() => this.Property.Price));
        }

        protected virtual void GetPropertyTypeId()
        {
            this.Property.Type = this.GetStringFromXPathCollection(
                this.setting.Property.TypeXPath, SettingsConstants.GetPropertyName(() => this.Property.Type));
        }

        protected void PropertyDetailDo(Action action)
        {
            try
            {
                // The error source is the step's method signature, so each record names the field
                // that failed.
                action.Invoke();
            }
            catch(Exception exception)
            {
                this.setting.Errors.Add(ErrorTypeEnum.Parser, action.Method.ToString(), exception.Message, this.Url, this.setting.SourceServerId);
            }
        }


        #endregion

        #region Methods

        /// <summary>
        /// Turns each container node into one name and value pair, read through the given relative
        /// XPaths.
        /// </summary>
        private AttributesDictionary GetAttributes(HtmlNodeCollection nodes, string nameXPath, string valueXPath)
        {
            var attributes = new AttributesDictionary();
            if (nodes != null && nodes.Count > 0)
            {
                foreach (var attributesNode in nodes)
                {
                    try
                    {
                        // Names are lowercased and stripped of colons, e.g. the label Area:
                        // becomes area, so keys don't depend on case or label punctuation.
                        var name = this.GetInnerTextFromHtmlNode(nameXPath, attributesNode).ToLowerInvariant().Replace(":", string.Empty);
                        var value = this.GetHtmlCleanString(GetInnerTextFromHtmlNode(valueXPath, attributesNode));

                        if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(value))
                        {
                            attributes.Add(name, value);
                        }
                        else if (string.IsNullOrEmpty(name) && string.IsNullOrEmpty(value))
                        {
                            // Rows with neither a name nor a value are skipped silently.
                            continue;
                        }
                        else
                        {
                            // A row with only one side stores that side under the key info, e.g. a
                            // lone value Furnished is added as info with value Furnished.
                            if (string.IsNullOrEmpty(name))
                            {
                                attributes.Add(@"info", value);
                            }
                            else if (string.IsNullOrEmpty(value))
                            {
                                attributes.Add(@"info", name);
                            }
                            else
                            {
                                throw new ArgumentNullException(string.Format(@"name:{0}; value:{1}", name, value));
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // A failure in one row is logged and recorded under the tag attr, and the
                        // loop moves on to the next node.
                        Logger.LogException(NLog.LogLevel.Error, string.Empty, e);

                        this.setting.Errors.Add(ErrorTypeEnum.Parser, "attr", e.Message, this.Url, this.setting.SourceServerId);
                    }
                }
            }

            return attributes;
        }

        #endregion
    }
}
