/*
 * Finds and links listings that several source servers share, and retires or deletes records that
 * were not refreshed recently. FirstDegreeDuplicates loads one source's active listings and the
 * active listings of every other source, pairs them by AdvertiserContractId, and either links a
 * matching pair through shared ObjectAssociation rows or logs an Errors row that says which part
 * differs. The other three methods pick rows older than a cutoff day, for one source or for all of
 * them; listings are marked Archived, while advertisers and contacts are removed. Each method uses
 * its own FacadeSecured context and saves before it returns.
 */
using System;
using System.Linq;
using System.Data.Entity;
using MeltaNor.JalnoZo.vDataScraper.Business.Entities;
using MeltaNor.JalnoZo.vDataScraper.Business.Enums;

namespace MeltaNor.JalnoZo.vDataScraper.Business.Helpers
{
    public static class CleanUp
    {
        public static void FirstDegreeDuplicates(int sourceServerId)
        {
            using (var facadeSecured = new FacadeSecured())
            {
                // Only rows with RealtyProcess below Archived are loaded, so archived listings are
                // never paired. Contact and Advertiser are loaded eagerly because the comparison
                // below reads them for every pair.
                var realties = facadeSecured.Context.RealtySet.Include(x => x.Contact).Include(x => x.Advertiser).Where(x => x.SourceServerId == sourceServerId && x.RealtyProcess < (int)RealtyProcess.Archived).ToList();
                var realtiesWithAdvertiserContractId = realties.Where(x => !string.IsNullOrEmpty(x.AdvertiserContractId)).ToList();
                // The other side of the match: active listings from every other source that have a
                // contract ID.
                var realtiesFromOutside = facadeSecured.Context.RealtySet.Include(x => x.Contact).Include(x => x.Advertiser).Where(x => x.SourceServerId != sourceServerId && x.RealtyProcess < (int)RealtyProcess.Archived && !string.IsNullOrEmpty(x.AdvertiserContractId)).ToList();
                var contractIds = realtiesFromOutside.Select(x => x.AdvertiserContractId).OrderBy(x => x).ToList();
                foreach (var realty in realtiesWithAdvertiserContractId)
                {
                    if (contractIds.Contains(realty.AdvertiserContractId))
                    {
                        // If several outside listings share the contract ID, only the first is
                        // compared.
                        var realtyToAssociate = realtiesFromOutside.Where(x => x.AdvertiserContractId == realty.AdvertiserContractId).FirstOrDefault();
                        if (realtyToAssociate != null)
                        {
                            bool sameRealty = realty.Equals(realtyToAssociate);
                            bool sameContact = realty.Contact.Equals(realtyToAssociate.Contact);
                            bool sameRK;
                            // Two listings with no advertiser count as a match; if only one has an
                            // advertiser, they do not.
                            if (realty.Advertiser == null && realtyToAssociate.Advertiser == null)
                            {
                                sameRK = true;
                            }
                            else
                            {
                                sameRK = realty.Advertiser != null && realty.Advertiser.Equals(realtyToAssociate.Advertiser);
                            }

                            if (sameRK && sameContact && sameRealty)
                            {
                                // The realty, contact and advertiser each get their own
                                // association row, and all three are added even when both listings
                                // have no advertiser.
                                var objectAssociationRealties = new ObjectAssociation { ObjectTypeEnum = (int)ObjectAssociationEnum.Realty, PercentMatch = 100 };
                                facadeSecured.Context.ObjectAssociationSet.Add(objectAssociationRealties);
                                var objectAssociationContacts = new ObjectAssociation { ObjectTypeEnum = (int)ObjectAssociationEnum.Contact, PercentMatch = 100 };
                                facadeSecured.Context.ObjectAssociationSet.Add(objectAssociationContacts);
                                var objectAssociationAdvertisers = new ObjectAssociation { ObjectTypeEnum = (int)ObjectAssociationEnum.Advertiser, PercentMatch = 100 };
                                facadeSecured.Context.ObjectAssociationSet.Add(objectAssociationAdvertisers);
                                // Saved at this point because the new associations' IDs are read
                                // straight after and written onto both listings and their contacts
                                // and advertisers.
                                facadeSecured.Context.SaveChanges();
                                realty.ObjectAssociationId = realtyToAssociate.ObjectAssociationId = objectAssociationRealties.ID;
                                realty.Contact.ObjectAssociationId = realtyToAssociate.Contact.ObjectAssociationId = objectAssociationContacts.ID;
                                if (realty.Advertiser != null)
                                    realty.Advertiser.ObjectAssociationId = realtyToAssociate.Advertiser.ObjectAssociationId = objectAssociationAdvertisers.ID;
                            }
                            else
                            {
                                // Only the parts that differ show their ID pair. For example,
                                // sameRealty false with IDs 12 and 34 gives "False(12,34)", and a
                                // matching part gives just "True".
                                string formatId = "({0},{1})";
                                var errorValue = String.Format("Stejný contractId; ({0}), ale něco nesedí-nemovitost:{1}{2}, contact:{3}{4}, RK:{5}{6}",
                                    realty.AdvertiserContractId, sameRealty.ToString(), sameRealty ? string.Empty : string.Format(formatId, realty.ID, realtyToAssociate.ID),
                                    sameContact.ToString(), sameContact ? string.Empty : string.Format(formatId, realty.ContactId, realtyToAssociate.ContactId),
                                    sameRK.ToString(), sameRK ? string.Empty : string.Format(formatId, realty.AdvertiserId, realtyToAssociate.AdvertiserId));
                                facadeSecured.Context.ErrorsSet.Add(new Errors
                                {
                                    Category = (int)ErrorTypeEnum.CleanUp,
                                    CreateDate = DateTime.Now,
                                    SourceServerId = 0,
                                    SourceUrl = realty.SourceUrl + "," + realtyToAssociate.SourceUrl,
                                    Value = errorValue
                                });
                            }

                        }
                    }
                }
                // Saves the association links and error rows added during the loop in one call.
                facadeSecured.Context.SaveChanges();
            }
        }

        /// <summary>
        /// A sourceServerId of zero or less, including the default -1, applies the cleanup to every
        /// source.
        /// </summary>
        public static void DeleteAllUncheckedRealty(int sourceServerId = -1)
        {
            using (var facadeSecured = new FacadeSecured())
            {
                // The cutoff is midnight 15 days ago, so a run at any time on day D archives rows
                // whose CheckedDate is before day D-15 at 00:00.
                var dateTo = DateTime.Now.AddDays(-15).Date;
                IQueryable<Realty> realtiesDb = facadeSecured.Context.RealtySet;
                if (sourceServerId > 0)
                {
                    realtiesDb = realtiesDb.Where(x => x.SourceServerId == sourceServerId);
                }
                var realties = realtiesDb.Where(x => x.CheckedDate < DbFunctions.TruncateTime(dateTo) && x.RealtyProcess < (int)RealtyProcess.Archived).ToList();

                foreach (var r in realties)
                {
                    // Listings are not removed here; their RealtyProcess is set to Archived, which
                    // keeps them out of later pairing runs.
                    r.RealtyProcess = (int)RealtyProcess.Archived;
                }
                facadeSecured.Context.SaveChanges();
            }
        }

        public static void DeleteAllUncheckedAdvertisers(int sourceServerId = -1)
        {
            using (var facadeSecured = new FacadeSecured())
            {
                // Advertisers use a 31-day cutoff on ModifyDate rather than on CheckedDate, and
                // matching rows are removed outright.
                var dateTo = DateTime.Now.AddDays(-31).Date;
                IQueryable<Advertiser> advertisersDb = facadeSecured.Context.AdvertiserSet;
                if (sourceServerId > 0)
                {
                    advertisersDb = advertisersDb.Where(x => x.SourceServerId == sourceServerId);
                }
                var advertisers = advertisersDb.Where(x => x.ModifyDate < DbFunctions.TruncateTime(dateTo)).ToList();
                facadeSecured.Context.AdvertiserSet.RemoveRange(advertisers);
                facadeSecured.Context.SaveChanges();
            }
        }

        public static void DeleteAllUncheckedBrokers(int sourceServerId = -1)
        {
            using (var facadeSecured = new FacadeSecured())
            {
                // Contacts follow the same rule as advertisers: removed when ModifyDate falls
                // before midnight 31 days ago.
                var dateTo = DateTime.Now.AddDays(-31).Date;
                IQueryable<Contact> contactsDb = facadeSecured.Context.ContactSet;
                if (sourceServerId > 0)
                {
                    contactsDb = contactsDb.Where(x => x.SourceServerId == sourceServerId);
                }
                var contacts = contactsDb.Where(x => x.ModifyDate < DbFunctions.TruncateTime(dateTo)).ToList();
                facadeSecured.Context.ContactSet.RemoveRange(contacts);
                facadeSecured.Context.SaveChanges();
            }
        }

    }
}
