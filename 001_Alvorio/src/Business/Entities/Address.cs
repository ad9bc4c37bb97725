/*
 * Address row split into province, canton, municipality, street, part, house number and zip code,
 * with optional coordinates and a country code; advertisers and realties point at it through their
 * own AddressId.
 */
using System;
using System.Collections.Generic;

namespace MeltaNor.JalnoZo.vDataScraper.Business.Entities
{
    public class Address
    {
        /// <summary>
        /// Both collections start empty, so related advertisers or realties can be added to a new
        /// address before anything is loaded from the database.
        /// </summary>
        public Address()
        {
            this.Advertiser = new HashSet<Advertiser>();
            this.Realty = new HashSet<Realty>();
        }

        public long ID { get; set; }
        public string Name { get; set; }
        public string UirProvinceName { get; set; }
        public string UirCantonName { get; set; }
        public string UirMunicipalityName { get; set; }
        public string UirStreetName { get; set; }
        public string UirPartName { get; set; }
        public string UirStreetHouseNumber { get; set; }
        public string UirZipCode { get; set; }
        public Nullable<double> UirLatitude { get; set; }
        public Nullable<double> UirLongitude { get; set; }
        public Nullable<bool> IsAdvertiser { get; set; }
        public string CountryCode { get; set; }

        public virtual ICollection<Advertiser> Advertiser { get; set; }
        public virtual ICollection<Realty> Realty { get; set; }
    }
}
