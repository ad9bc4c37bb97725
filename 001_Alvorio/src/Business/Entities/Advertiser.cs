/*
 * Advertiser row with an optional address, plain MotherId and ObjectAssociationId keys, and many
 * realties and contacts; Equals lets two scraped advertisers count as one even when their contact
 * details differ slightly.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MeltaNor.JalnoZo.vDataScraper.Business.Entities
{
    public class Advertiser
    {
        /// <summary>
        /// Collections start empty so realties and contacts can be attached to a new advertiser at
        /// once.
        /// </summary>
        public Advertiser()
        {
            this.Realty = new HashSet<Realty>();
            this.Contact = new HashSet<Contact>();
        }

        public long ID { get; set; }
        public string Name { get; set; }
        public string SourceUrl { get; set; }
        public int SourceServerId { get; set; }
        public string OwnId { get; set; }
        public string LogoUrl { get; set; }
        public Nullable<long> AddressId { get; set; }
        public string WWW { get; set; }
        public string Info { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public Nullable<System.DateTime> ModifyDate { get; set; }
        public string Email { get; set; }
        public string Telephone { get; set; }
        public Nullable<long> MotherId { get; set; }
        public string AddressText { get; set; }
        public Nullable<long> ObjectAssociationId { get; set; }

        public virtual Address Address { get; set; }
        public virtual ICollection<Realty> Realty { get; set; }
        public virtual ICollection<Contact> Contact { get; set; }

        /// <summary>
        /// Matches when the names are equal ignoring case and, for both email and telephone, either
        /// value contains the other, with null read as empty. Since every string contains the empty
        /// string, a missing email or phone on either side never blocks a match: telephones "123
        /// 456" and "456" match, and so do a null email and any email.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || this.GetType() != obj.GetType())
                return false;

            Advertiser p = (Advertiser)obj;

            if (Name.ToLowerInvariant() == p.Name.ToLowerInvariant()  && ( (Email ?? string.Empty).Contains(p.Email ?? string.Empty) || (p.Email ?? string.Empty).Contains(Email ?? string.Empty) ) && ((Telephone ?? string.Empty).Contains(p.Telephone ?? string.Empty) || (p.Telephone ?? string.Empty).Contains(Telephone ?? string.Empty)))
                return true;
            return false;
        }
    }
}
