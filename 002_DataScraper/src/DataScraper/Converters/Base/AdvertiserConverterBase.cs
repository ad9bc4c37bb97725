/*
 * Turns one scraped client record into an Advertiser entity. It reuses the stored row whose OwnId
 * and source server match, or adds a new one to the given context. The lookup time and the insert
 * and update counts are added to the shared ParseSetting.State under a lock. Nothing here calls
 * SaveChanges, so the context must be saved elsewhere.
 */
using MeltaNor.JalnoZo.vDataScraper.Business.Entities;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.DataClasses;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.Extensions;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.Settings;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace MeltaNor.JalnoZo.vDataScraper.DataScraper.Converters.Base
{
    internal class AdvertiserConverterBase
    {
        public AdvertiserConverterBase(ParseSetting parseSetting)
        {
            Advertiser = new Advertiser();
            this.ParseSetting = parseSetting;
        }
        #region Properties
        /// <summary>
        /// Overwritten on every ConvertAdvertiser call, so it always holds the record being
        /// converted.
        /// </summary>
        private ClientDetail parsedClient;
        //Pole vlastností aktuálně načteného a konvertovaného inzerenta
        public Advertiser Advertiser { get; set; }
        public ParseSetting ParseSetting { get; set; }
        #endregion
        #region Dalsi  metody
        public virtual Advertiser ConvertAdvertiser(ClientDetail advRead, DataScraperEntities context)
        {
            parsedClient = advRead;
            DateTime start = DateTime.Now;
            Advertiser = context.AdvertiserSet.Where(x => x.OwnId == parsedClient.OwnID && x.SourceServerId == this.ParseSetting.SourceServerId).FirstOrDefault();
            DateTime end = DateTime.Now;
            // The elapsed database lookup time is added to DetailDBLoad under a lock on the State
            // object, so updates from any other code locking the same object do not interleave.
            lock (ParseSetting.State)
            {
                ParseSetting.State.DetailDBLoad += end - start;
            }
            if (Advertiser == null)
            {
                Advertiser = new Advertiser();
                // CreateDate is set only for new rows, so an updated advertiser keeps its stored
                // creation date.
                Advertiser.CreateDate = DateTime.Now;
                context.AdvertiserSet.Add(Advertiser);
                lock (ParseSetting.State)
                {
                    ParseSetting.State.InsertedCount++;
                }
            }
            else 
            {
                lock (ParseSetting.State)
                {
                    ParseSetting.State.UpdatedCount++;
                }
            }
            Advertiser.ModifyDate = DateTime.Now;
            
            Advertiser.AddressText = parsedClient.Address;
            Advertiser.Email = parsedClient.Email;
            Advertiser.Info = parsedClient.Info;
            Advertiser.LogoUrl = parsedClient.LogoUrl;
            Advertiser.Name = parsedClient.Name;
            Advertiser.OwnId = parsedClient.OwnID;
            Advertiser.SourceServerId = ParseSetting.SourceServerId;
            Advertiser.SourceUrl = parsedClient.SourceUrl;
            string phones = string.Empty;
            // Each phone gets a trailing comma, which is then stripped. For example, ["111","222"]
            // gives "111,222," and then "111,222". An empty list stays "".
            parsedClient.Phones.ForEach(x => phones += x + ",");
            Advertiser.Telephone = !string.IsNullOrEmpty(phones) ? phones.Remove(phones.Length - 1) : phones;
            Advertiser.WWW = parsedClient.WWW;
            // An address is parsed only when none is linked yet (AddressId null or 0). An
            // advertiser that already has one keeps it even if AddressText changed.
            if (!Advertiser.AddressId.HasValue || Advertiser.AddressId == 0)
            {
                if (!string.IsNullOrEmpty(Advertiser.AddressText))
                {
                    Advertiser.Address = Advertiser.AddressText.GetAddress();
                    Advertiser.Address.Name = Advertiser.Name;
                    Advertiser.Address.IsAdvertiser = true; 
                }
            }
            
            return Advertiser;
        }
        #endregion
    }
}
