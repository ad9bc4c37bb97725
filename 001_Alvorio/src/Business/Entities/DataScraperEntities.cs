/*
 * Entity Framework context over the scraper's SQLite database, exposing one set per table; the
 * model and connection both come from the connection string named DataScraperEntities.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;

namespace MeltaNor.JalnoZo.vDataScraper.Business.Entities
{
    public class DataScraperEntities : DbContext
    {
        /// <summary>
        /// Runs once before the type is first used, so both custom SQLite functions are registered
        /// before this context opens any connection.
        /// </summary>
        static DataScraperEntities()
        {
            System.Data.SQLite.SQLiteFunction.RegisterFunction(typeof(TruncateTimeFunction));
            System.Data.SQLite.SQLiteFunction.RegisterFunction(typeof(CharIndexFunction));
        }

        /// <summary>
        /// The name= form makes the entry in configuration required; it does not fall back to a
        /// default database.
        /// </summary>
        public DataScraperEntities()
            : base("name=DataScraperEntities")
        {
        }

        /// <summary>
        /// Throwing here forbids building the model from these classes by convention, so the
        /// mapping must come from the model metadata given in the connection string.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            throw new UnintentionalCodeFirstException();
        }

        public DbSet<ActualSession> ActualSessionSet { get; set; }
        public DbSet<Address> AddressSet { get; set; }
        public DbSet<Advertiser> AdvertiserSet { get; set; }
        public DbSet<Attribute> AttributeSet { get; set; }
        public DbSet<Errors> ErrorsSet { get; set; }
        public DbSet<Operation> OperationSet { get; set; }
        public DbSet<PriceUnit> PriceUnitSet { get; set; }
        public DbSet<Realty> RealtySet { get; set; }
        public DbSet<RealtyAttribute> RealtyAttributeSet { get; set; }
        public DbSet<RealtyHistory> RealtyHistorySet { get; set; }
        public DbSet<ServerSetting> ServerSettingSet { get; set; }
        public DbSet<TypeRealty> TypeRealtySet { get; set; }
        public DbSet<Contact> ContactSet { get; set; }
        public DbSet<DictionaryErrors> DictionaryErrorsSet { get; set; }

        public DbSet<ServerResult> ServerResultSet { get; set; }

        public DbSet<DictSerialized> DictSerializedSet { get; set; }

        public DbSet<ObjectAssociation> ObjectAssociationSet { get; set; }
    }
}
