/*
 * Contact person from a source listing, optionally tied to an advertiser and linked to realties;
 * FullName joins titles and names, and Equals uses it to decide whether two scraped contacts are
 * the same.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MeltaNor.JalnoZo.vDataScraper.Business.Entities
{
    public class Contact
    {
        /// <summary>
        /// Starting the collection empty lets realties be attached to a new contact without a null
        /// check.
        /// </summary>
        public Contact()
        {
            this.Realty = new HashSet<Realty>();
        }

        public long ID { get; set; }
        public DateTime? CreateDate { get; set; }
        public DateTime ModifyDate { get; set; }
        public string Email { get; set; }
        public string Telephone { get; set; }
        public string FirstName { get; set; }
        public string Surname { get; set; }
        public string TitleBefore { get; set; }
        public string TitleAfter { get; set; }
        public int SourceServerId { get; set; }
        public string SourceUrl { get; set; }
        public string PhotoUrl { get; set; }
        public Nullable<long> AdvertiserId { get; set; }
        public Nullable<long> ObjectAssociationId { get; set; }

        public virtual Advertiser Advertiser { get; set; }
        public virtual ICollection<Realty> Realty { get; set; }

        /// <summary>
        /// Joins the four parts with single spaces and trims only the ends: with no titles,
        /// FirstName "A" and Surname "B" give "A B", but TitleBefore "T", no first name and Surname
        /// "B" leave a double space inside, as in "T  B".
        /// </summary>
        public string FullName { get { string sp = " "; return (TitleBefore + sp + FirstName + sp + Surname + sp + TitleAfter).Trim(); } }

        /// <summary>
        /// Same rule as Advertiser.Equals but on FullName: names equal ignoring case, and email and
        /// telephone each match if either contains the other, null counting as empty, so a blank
        /// value on one side matches anything.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || this.GetType() != obj.GetType())
                return false;

            Contact p = (Contact)obj;

            if (FullName.ToLowerInvariant() == p.FullName.ToLowerInvariant()  && ((Email ?? string.Empty).Contains(p.Email ?? string.Empty) || (p.Email ?? string.Empty).Contains(Email ?? string.Empty) ) && ((Telephone ?? string.Empty).Contains(p.Telephone ?? string.Empty) || (p.Telephone ?? string.Empty).Contains(Telephone ?? string.Empty)))
                return true;
            return false;
        }

    }
}
