/*
 * Builds a ClientDetail for an advertiser page from the XPath and regex rules in a ParseSetting.
 * GetDetail runs one extraction step per field through ClientDetailDo, which turns any exception
 * into an entry in the setting's error list, so a failing field leaves that property unset while
 * the others are still read. The ID comes from the URL and is read even without a loaded page,
 * while the other steps need a document. With GetAllBranches, branch links are collected from the
 * page, and each one is loaded and parsed by a fresh parser that shares the same setting and error
 * list.
 */
namespace MeltaNor.JalnoZo.vDataScraper.DataScraper.PageParser.Default
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    using DataClasses;
    using Enums;
    using Extensions;
    using HtmlAgilityPack;
    using Settings;
    using MeltaNor.JalnoZo.vDataScraper.Business.Enums;
    using MeltaNor.JalnoZo.vDataScraper.DataScraper.Base;

    #endregion

    internal class ClientDetailParser : PageParserBase
    {
        #region Fields

        /// <summary>
        /// Shared with branch parsers and with every error record, so errors added here accumulate
        /// across all parsers that use this setting.
        /// </summary>
        private ParseSetting setting;

        #endregion

        #region Constructors and Destructors

        public ClientDetailParser(ParseSetting setting)
        {
            this.setting = setting;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Replaced by a new instance on each GetDetail call, so results from an earlier call are
        /// not touched.
        /// </summary>
        protected ClientDetail Advertiser { get; set; }

        #endregion

        #region Public Methods

        public ClientDetail GetDetail()
        {
            this.Advertiser = new ClientDetail();
            this.Advertiser.SourceUrl = this.Url;

            // The ID step reads the URL alone, which is why it sits outside the page check.
            this.ClientDetailDo(this.GetAdvertiserId);
            if (this.Page != null && this.Page.DocumentNode != null)
            {
                this.ClientDetailDo(this.GetAdvertiserAddress);
                this.ClientDetailDo(this.GetAdvertiserName);
                this.ClientDetailDo(this.GetAdvertiserWWW);
                this.ClientDetailDo(this.GetAdvertiserPhones);
                this.ClientDetailDo(this.GetAdvertiserEmail);
                this.ClientDetailDo(this.GetAdvertiserInfo);
                this.ClientDetailDo(this.GetAdvertiserLogo);
            }

            return this.Advertiser;
        }

        public ClientDetail GetDetail(GetMoreStuffEnum moreStuff)
        {
            var o = this.GetDetail();

            if (moreStuff == GetMoreStuffEnum.GetAllBranches)
            {
                var urls = this.BranchUrls();
                if (urls != null && urls.Count > 0)
                {
                    var subItems = new List<ClientDetail>();
                    foreach (var url in urls)
                    {
                        // Each branch gets its own parser so its Page and Advertiser state don't
                        // overwrite this one's, and None stops branch pages from following their
                        // own branch links.
                        var parser = new ClientDetailParser(this.setting);
                        parser.LoadParsedPage(url);
                        subItems.Add(parser.GetDetail(GetMoreStuffEnum.None));
                    }

                    // SubItems stays as it was when no branch URLs are found.
                    o.SubItems = subItems;
                }
            }
            else
            {
            }

            return o;
        }

        #endregion

        #region Methods

        private List<string> BranchUrls()
        {
            var urls = new List<string>();

            if (this.Page != null && this.Page.DocumentNode != null)
            {
                // Branch links are the anchors with an href under any ul inside the element with
                // id agency; empty hrefs are dropped below.
                var nodes = this.Page.DocumentNode.SelectNodes(@"//div[@id=""agency""]//ul//a[@href]");
                if (nodes != null && nodes.Count > 0)
                {
                    foreach (var node in nodes)
                    {
                        var href = node.GetAttributeValue(@"href", null);
                        if (!string.IsNullOrEmpty(href))
                        {
                            urls.Add(this.GetAnchor(href));
                        }
                    }
                }
            }

            return urls;
        }

        protected void ClientDetailDo(Action action)
        {
            try
            {
                action.Invoke();
            }
            catch (Exception exception)
            {
                // The error source is the delegate's method signature, so the record names the
                // failing step, e.g. Void GetAdvertiserPhones().
                this.setting.Errors.Add(ErrorTypeEnum.Parser, action.Method.ToString(), exception.Message, this.Url, this.setting.SourceServerId);
            }
        }

        protected virtual void GetAdvertiserAddress()
        {
            this.Advertiser.Address = this.GetStringFromXPathCollection(
                this.setting.Advertiser.AddressNodeXPath, SettingsConstants.GetPropertyName(() => this.Advertiser.Address));
        }

        protected virtual void GetAdvertiserEmail()
        {
            this.Advertiser.Email = this.GetStringFromXPathCollection(
                this.setting.Advertiser.EmailXPath, SettingsConstants.GetPropertyName(() => this.Advertiser.Email));
        }

        protected virtual void GetAdvertiserId()
        {
            var id = SettingsConstants.GetStringByRegex(this.Url, this.setting.Advertiser.IdMatchRegEx);

            // An empty match throws so that ClientDetailDo records the missing ID; OwnID is then
            // left unset.
            if (id.Length > 0)
            {
                this.Advertiser.OwnID = id;
            }
            else
            {
                throw new ArgumentException(
                    string.Format(
                        "Nepovedlo se načíst ID na stránce {0} regexem {1}",
                        this.Url,
                        this.setting.Advertiser.IdMatchRegEx));
            }
        }

        protected virtual void GetAdvertiserInfo()
        {
            this.Advertiser.Info = this.GetStringFromXPathCollection(
                this.setting.Advertiser.InfoXPath, SettingsConstants.GetPropertyName(() => this.Advertiser.Info));
        }

        protected virtual void GetAdvertiserLogo()
        {
            var url = this.GetStringFromXPathCollection(
                this.setting.Advertiser.LogoUrlXPath, SettingsConstants.GetPropertyName(() => this.Advertiser.LogoUrl));

            // The extracted logo address is passed through GetAnchor before it is stored.
            this.Advertiser.LogoUrl = this.GetAnchor(url);
        }

        protected virtual void GetAdvertiserName()
        {
            this.Advertiser.Name = this.GetStringFromXPathCollection(
                this.setting.Advertiser.NameXPath, SettingsConstants.GetPropertyName(() => this.Advertiser.Name));
        }

        protected virtual void GetAdvertiserPhones()
        {
            var phonesTmp =
                this.GetStringFromXPathCollection(
                    this.setting.Advertiser.PhonesXPath, SettingsConstants.GetPropertyName(() => this.Advertiser.Phones), true);

            if (!string.IsNullOrEmpty(phonesTmp))
            {
                // The joined text is split on commas, and each piece is cleaned and matched
                // against the regex of the first PhonesXPath entry. Distinct applies per piece
                // only, so a number that appears in two pieces is added twice.
                foreach (var phone in phonesTmp.Split(','))
                {
                    var tmpPhone = SettingsConstants.GetListByRegex(phone.PrepareStringToParsePhone(), this.setting.Advertiser.PhonesXPath[0].RegEx);

                    if (tmpPhone.Count > 0)
                    {
                        this.Advertiser.Phones.AddRange(tmpPhone.Distinct());
                    }
                }
            }

            // Finding no phone counts as a failure of this step and is reported with the
            // configured XPath list.
            if (this.Advertiser.Phones.Count == 0)
            {
                throw new ArgumentException(
                    string.Format(
                        "Nepovedlo se načíst telefon realitky ze stránky {0}, hodnota nastavení {1}",
                        this.Url,
                        this.setting.Advertiser.PhonesXPath.ToStringExt()));
            }
        }

        protected virtual void GetAdvertiserWWW()
        {
            this.Advertiser.WWW = this.GetStringFromXPathCollection(
                this.setting.Advertiser.WWWXPath, SettingsConstants.GetPropertyName(() => this.Advertiser.WWW));
        }

        #endregion
    }
}
