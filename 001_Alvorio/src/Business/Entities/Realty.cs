/*
 * Scraped property listing with price, type, operation, source, advertiser, contact and address
 * keys, many optional physical details, and attribute and history rows attached. UpdateFrom copies
 * a freshly scraped listing onto a stored row, PhotosCollection and FirstPhoto read PictureUrls
 * back as photos, and Equals treats two listings as the same when their descriptions match. A null
 * member means the source gave no value; ContactId, ModifyDate and CheckedDate are not nullable,
 * so if never set they stay 0 or DateTime.MinValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MeltaNor.JalnoZo.vDataScraper.Business.Entities
{
    public class Realty
    {
        /// <summary>
        /// Both child collections start empty, so attributes and history rows can be added to a new
        /// listing before it is saved.
        /// </summary>
        public Realty()
        {
            this.RealtyAttribute = new HashSet<RealtyAttribute>();
            this.RealtyHistory = new HashSet<RealtyHistory>();
        }

        public long ID { get; set; }
        public Nullable<int> TypeId { get; set; }
        public Nullable<int> OperationId { get; set; }
        public Nullable<int> PriceNum { get; set; }
        public string PriceInfo { get; set; }
        public Nullable<int> PriceUnitId { get; set; }
        public string PriceCurrency { get; set; }
        /// <summary>
        /// Non-nullable, unlike AdvertiserId and AddressId, so a listing built without a contact
        /// carries 0 here rather than null.
        /// </summary>
        public long ContactId { get; set; }
        /// <summary>
        /// Overwritten by UpdateFrom with the incoming listing's value, whereas CreateDate below is
        /// left as stored.
        /// </summary>
        public DateTime ModifyDate { get; set; }
        public DateTime? CreateDate { get; set; }
        public string SourceUrl { get; set; }
        public int SourceServerId { get; set; }
        public string OwnId { get; set; }
        public Nullable<int> RealtyProcess { get; set; }
        public Nullable<long> AdvertiserId { get; set; }
        public Nullable<long> AddressId { get; set; }
        public Nullable<int> EnergyLabelEnum { get; set; }
        public Nullable<double> EnergyLabelValue { get; set; }
        public Nullable<bool> Cellar { get; set; }
        public Nullable<int> FloorNum { get; set; }
        public Nullable<int> FloorsNum { get; set; }
        public Nullable<bool> Garage { get; set; }
        public Nullable<int> GarageCount { get; set; }
        public Nullable<bool> Loggia { get; set; }
        public Nullable<int> LoggiaArea { get; set; }
        public Nullable<bool> ParkingLots { get; set; }
        public Nullable<bool> Terrace { get; set; }
        public Nullable<int> TerraceArea { get; set; }
        public Nullable<int> AcceptanceYear { get; set; }
        public Nullable<int> Annuity { get; set; }
        public Nullable<int> BalconyArea { get; set; }
        public Nullable<bool> Balcony { get; set; }
        public Nullable<bool> Basin { get; set; }
        public Nullable<int> BasinArea { get; set; }
        public Nullable<int> Beds { get; set; }
        public Nullable<System.DateTime> BeginningDate { get; set; }
        public Nullable<double> CeilingHeight { get; set; }
        public Nullable<int> CellarArea { get; set; }
        public Nullable<bool> EasyAccess { get; set; }
        public Nullable<bool> Elevator { get; set; }
        public Nullable<bool> Equipment { get; set; }
        public Nullable<System.DateTime> FinishDate { get; set; }
        public Nullable<System.DateTime> FirstTourDate { get; set; }
        public Nullable<int> FlatsNumber { get; set; }
        public Nullable<int> FloorArea { get; set; }
        public Nullable<int> FreeFlats { get; set; }
        public Nullable<int> FreeOffices { get; set; }
        public Nullable<int> GardenArea { get; set; }
        public Nullable<bool> Garret { get; set; }
        public Nullable<int> HouseCount { get; set; }
        public Nullable<bool> Mortage { get; set; }
        public Nullable<double> MortagePercent { get; set; }
        public Nullable<int> NoliveTotalArea { get; set; }
        public Nullable<int> ObjectAge { get; set; }
        public Nullable<int> ObjectCount { get; set; }
        public Nullable<int> Offices { get; set; }
        public Nullable<int> OfficesArea { get; set; }
        public Nullable<int> Parking { get; set; }
        public Nullable<bool> Personal { get; set; }
        public Nullable<int> ProductionArea { get; set; }
        public Nullable<System.DateTime> ReadyDate { get; set; }
        public Nullable<int> ReconstructionYear { get; set; }
        public Nullable<System.DateTime> SaleDate { get; set; }
        public Nullable<int> ShopArea { get; set; }
        public Nullable<int> Shops { get; set; }
        public Nullable<int> StoreArea { get; set; }
        public Nullable<int> UndergroundFloors { get; set; }
        public Nullable<int> UsableGroundArea { get; set; }
        public Nullable<int> WorkshopArea { get; set; }
        public string Caption { get; set; }
        public string Description { get; set; }
        public Nullable<int> BuildUpArea { get; set; }
        public Nullable<int> UsableArea { get; set; }
        public Nullable<int> LandArea { get; set; }
        /// <summary>
        /// Also overwritten by UpdateFrom; if never set it holds DateTime.MinValue.
        /// </summary>
        public DateTime CheckedDate { get; set; }

        public string AddressText { get; set; }
        /// <summary>
        /// Comma-separated photo URLs read by PhotosCollection, which splits on every comma, so a
        /// URL that itself contains a comma comes back as two pieces.
        /// </summary>
        public string PictureUrls { get; set; }
        public string AdvertiserContractId { get; set; }
        /// <summary>
        /// Not copied by UpdateFrom, so an association already stored survives an update.
        /// </summary>
        public Nullable<long> ObjectAssociationId { get; set; }

        /// <summary>
        /// The navigation properties are virtual, which lets Entity Framework supply lazy-loading
        /// proxies when proxy creation is on; UpdateFrom copies the keys behind them but none of
        /// these objects.
        /// </summary>
        public virtual Address Address { get; set; }
        public virtual Advertiser Advertiser { get; set; }
        public virtual Operation Operation { get; set; }
        public virtual PriceUnit PriceUnit { get; set; }
        public virtual ICollection<RealtyAttribute> RealtyAttribute { get; set; }
        public virtual ICollection<RealtyHistory> RealtyHistory { get; set; }
        public virtual TypeRealty Type { get; set; }
        public virtual Contact Contact { get; set; }

        /// <summary>
        /// Overwrites every scalar field with the other listing's value, nulls included, except ID,
        /// CreateDate and ObjectAssociationId, so the target keeps its key, creation date and
        /// association. A null in the incoming listing clears the stored value: an incoming
        /// PriceNum of null wipes a stored 100000. Navigation objects and the attribute and history
        /// collections are left untouched, so related objects already loaded are not replaced here
        /// even when TypeId or AddressId change.
        /// </summary>
        public void UpdateFrom(Realty realty)
        {
            TypeId = realty.TypeId;
            OperationId = realty.OperationId;
            PriceNum = realty.PriceNum;
            PriceInfo = realty.PriceInfo;
            PriceUnitId = realty.PriceUnitId;
            PriceCurrency = realty.PriceCurrency;
            ContactId = realty.ContactId;
            ModifyDate = realty.ModifyDate;
            SourceUrl = realty.SourceUrl;
            SourceServerId = realty.SourceServerId;
            OwnId = realty.OwnId;
            RealtyProcess = realty.RealtyProcess;
            AdvertiserId = realty.AdvertiserId;
            AddressId = realty.AddressId;
            EnergyLabelEnum = realty.EnergyLabelEnum;
            EnergyLabelValue = realty.EnergyLabelValue;
            Cellar = realty.Cellar;
            FloorNum = realty.FloorNum;
            FloorsNum = realty.FloorsNum;
            Garage = realty.Garage;
            GarageCount = realty.GarageCount;
            Loggia = realty.Loggia;
            LoggiaArea = realty.LoggiaArea;
            ParkingLots = realty.ParkingLots;
            Terrace = realty.Terrace;
            TerraceArea = realty.TerraceArea;
            AcceptanceYear = realty.AcceptanceYear;
            Annuity = realty.Annuity;
            BalconyArea = realty.BalconyArea;
            Balcony = realty.Balcony;
            Basin = realty.Basin;
            BasinArea = realty.BasinArea;
            Beds = realty.Beds;
            BeginningDate = realty.BeginningDate;
            CeilingHeight = realty.CeilingHeight;
            CellarArea = realty.CellarArea;
            EasyAccess = realty.EasyAccess;
            Elevator = realty.Elevator;
            Equipment = realty.Equipment;
            FinishDate = realty.FinishDate;
            FirstTourDate = realty.FirstTourDate;
            FlatsNumber = realty.FlatsNumber;
            FloorArea = realty.FloorArea;
            FreeFlats = realty.FreeFlats;
            FreeOffices = realty.FreeOffices;
            GardenArea = realty.GardenArea;
            Garret = realty.Garret;
            HouseCount = realty.HouseCount;
            Mortage = realty.Mortage;
            MortagePercent = realty.MortagePercent;
            NoliveTotalArea = realty.NoliveTotalArea;
            ObjectAge = realty.ObjectAge;
            ObjectCount = realty.ObjectCount;
            Offices = realty.Offices;
            OfficesArea = realty.OfficesArea;
            Parking = realty.Parking;
            Personal = realty.Personal;
            ProductionArea = realty.ProductionArea;
            ReadyDate = realty.ReadyDate;
            ReconstructionYear = realty.ReconstructionYear;
            SaleDate = realty.SaleDate;
            ShopArea = realty.ShopArea;
            Shops = realty.Shops;
            StoreArea = realty.StoreArea;
            UndergroundFloors = realty.UndergroundFloors;
            UsableGroundArea = realty.UsableGroundArea;
            WorkshopArea = realty.WorkshopArea;
            Caption = realty.Caption;
            Description = realty.Description;
            BuildUpArea = realty.BuildUpArea;
            UsableArea = realty.UsableArea;
            LandArea = realty.LandArea;
            CheckedDate = realty.CheckedDate;
            AddressText = realty.AddressText;
            PictureUrls = realty.PictureUrls;
            AdvertiserContractId = realty.AdvertiserContractId;
        }

        /// <summary>
        /// Returns the first piece of the split PictureUrls, or an empty string when PictureUrls is
        /// null or empty: "a.jpg,b.jpg" gives "a.jpg", while ",b.jpg" gives an empty string because
        /// the first piece is empty. Each read of PhotosCollection here splits the text again.
        /// </summary>
        public string FirstPhoto
        {
            get
            {
                if (PhotosCollection != null && PhotosCollection.Count > 0)
                {
                    return PhotosCollection[0];
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Builds a new list on every read, so changes to the list do not reach PictureUrls. Pieces
        /// are neither trimmed nor dropped when empty: "a, b,," gives "a", " b", "" and "". Null or
        /// empty PictureUrls gives an empty list, not null.
        /// </summary>
        public List<string> PhotosCollection
        {
            get
            {
                if (PictureUrls != null && PictureUrls.Length > 0)
                {
                    return PictureUrls.Split(',').ToList();
                }
                else
                {
                    return new List<string>();
                }
            }
        }

        /// <summary>
        /// Two listings are equal when their Description strings match exactly, case and whitespace
        /// included, whatever their price, source or ID; two null descriptions also count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || this.GetType() != obj.GetType())
                return false;

            Realty p = (Realty)obj;

            if (Description == p.Description)
                return true;
            return false;
        }
    }
}
