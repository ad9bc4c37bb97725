/*
 * Builds and runs filtered, sorted, paged searches over realty listings through an Entity
 * Framework context that the class owns and disposes. The two public query methods both start from
 * GetQueryFromSearchObject, which applies every filter set on the search object. GetProperties
 * then sorts and pages the rows and loads them, while GetPropertiesCount only counts them.
 * SaveContext commits changes made through Context and reports validation failures on the console.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Validation;
using System.Linq;
using MeltaNor.JalnoZo.vDataScraper.Business.Entities;

namespace MeltaNor.JalnoZo.vDataScraper.Business
{
    public class Facade : IDisposable
    {
        /// <summary>
        /// Nothing in this class sets this flag to true, so SaveContext takes the synchronous
        /// branch.
        /// </summary>
        bool isAsync = false;

        public DataScraperEntities Context { get; set; }

        public Facade()
        {
            Context = new DataScraperEntities();
            isAsync = false;
        }

        ~Facade()
        {
            Dispose();
        }


        /// <summary>
        /// Context is set to null after disposal, so a second call does nothing. After disposal,
        /// the query methods fail inside their try blocks and return an empty list or 0.
        /// </summary>
        public void Dispose()
        {
            if (Context != null)
            {
                Context.Dispose();
                Context = null;
            }
        }

        /// <summary>
        /// The paging values are also written onto the search object, so the caller sees the values
        /// that were used.
        /// </summary>
        public List<Realty> GetProperties(RealtySearchObject search, int maximumRows, int startRowIndex)
        {
            try
            {
                if (search == null) throw new ArgumentNullException("search");

                search.MaxCount = maximumRows;
                search.StartRowIndex = startRowIndex;

                var query = GetQueryFromSearchObject(search);

                // An order has to be applied before Skip, because LINQ to Entities rejects Skip on
                // an unordered query. For that reason, DateTimeDescBonity and any unlisted value
                // fall back to ordering by ID.
                switch (search.Order)
                {
                    case Enums.OrderBy.PriceAsc:
                        query = query.OrderBy(c => c.PriceNum);
                        break;
                    case Enums.OrderBy.DateTimeDesc:
                        query = query.OrderByDescending(c => c.CreateDate);
                        break;
                    case Enums.OrderBy.PriceDesc:
                        query = query.OrderByDescending(c => c.PriceNum);
                        break;
                    case Enums.OrderBy.AdvertiserAsc:
                        query = query.OrderBy(c => c.AdvertiserId);
                        break;
                    case Enums.OrderBy.DateTimeDescBonity:
                    default:
                        query = query.OrderBy(c => c.ID);
                        break;

                }

                // Paging example: with startRowIndex 20 and maximumRows 10, rows 21 to 30 are
                // returned. A zero or negative value skips that step, so maximumRows 0 returns
                // every matching row.
                if (startRowIndex > 0)
                    query = query.Skip(startRowIndex);

                if (maximumRows > 0)
                    query = query.Take(maximumRows);

                return query.ToList();
            }
            catch { }
            // Any exception, including the null-search check, ends here and returns an empty list
            // rather than throwing.
            return new List<Realty>();
        }

        /// <summary>
        /// Uses the same filters as GetProperties but ignores paging, so it gives the total for a
        /// pager. Any exception yields 0.
        /// </summary>
        public int GetPropertiesCount(RealtySearchObject search)
        {
            try
            {
                if (search == null) throw new ArgumentNullException("search");

                var query = GetQueryFromSearchObject(search);

                // Ordering does not change the count.
                switch (search.Order)
                {
                    case Enums.OrderBy.PriceAsc:
                        query = query.OrderBy(c => c.PriceNum);
                        break;
                    case Enums.OrderBy.DateTimeDesc:
                        query = query.OrderByDescending(c => c.ModifyDate);
                        break;
                    case Enums.OrderBy.PriceDesc:
                        query = query.OrderByDescending(c => c.PriceNum);
                        break;
                    case Enums.OrderBy.AdvertiserAsc:
                        query = query.OrderBy(c => c.AdvertiserId);
                        break;
                    case Enums.OrderBy.DateTimeDescBonity:
                        break;
                }

                return query.Count();
            }
            catch { }
            return 0;
        }

        /// <summary>
        /// Validation failures are written to the console and then rethrown. Any other exception
        /// passes through unchanged.
        /// </summary>
        protected void SaveContext()
        {
            try
            {
                if (isAsync)
                {
                    Context.SaveChangesAsync();
                }
                else
                {
                    Context.SaveChanges();
                }
            }
            catch (DbEntityValidationException e)
            {
                foreach (DbEntityValidationResult eve in e.EntityValidationErrors)
                {
                    Console.WriteLine("Entity of type \"{0}\" in state \"{1}\" has the following validation errors:",
                        eve.Entry.Entity.GetType().Name, eve.Entry.State);
                    foreach (DbValidationError ve in eve.ValidationErrors)
                    {
                        Console.WriteLine("- Property: \"{0}\", Error: \"{1}\"",
                            ve.PropertyName, ve.ErrorMessage);
                    }
                }
                throw;
            }
        }

        /// <summary>
        /// The returned query is not executed yet. Each filter runs only when its criterion is set,
        /// so a search with nothing set matches every listing.
        /// </summary>
        private IQueryable<Realty> GetQueryFromSearchObject(RealtySearchObject search)
        {
            // Related entities are loaded eagerly, so the listings returned after the context is
            // disposed still carry their contacts, addresses, attributes and lookup values.
            IQueryable<Realty> query = Context.RealtySet
                        .Include("Contact")
                        .Include("Advertiser")
                        .Include("PriceUnit")
                        .Include("RealtyAttribute")
                        .Include("RealtyAttribute.Attribute")
                        .Include("Address")
                        .Include("Advertiser.Address")
                        .Include("Operation")
                        .Include("Type")
                    ;

            if (search.AdvertiserId != null && search.AdvertiserId > 0)
            {
                query = query.Where(x => x.AdvertiserId == search.AdvertiserId);
            }

            // The enum's numeric value is used as a number of days. For example, a value of 7
            // keeps rows modified after midnight seven days before today.
            if (search.AgeEnum != Enums.RealtyAge.All)
            {
                var ageFrom = DateTime.Now.AddDays(-(int)search.AgeEnum).Date;
                query = query.Where(x => x.ModifyDate > ageFrom);
            }

            // Area bounds compare against CellarArea, and a bound of zero or less is ignored. The
            // same holds for the price bounds below.
            if (search.AreaFrom > 0)
            {
                query = query.Where(x => x.CellarArea >= search.AreaFrom);
            }

            if (search.AreaTo > 0)
            {
                query = query.Where(x => x.CellarArea <= search.AreaTo);
            }

            // The nested lists are flattened into one list, and a listing matches if any of its
            // attributes is in it. For example, [[1,2],[5]] becomes {1,2,5}, so a listing whose
            // only attribute is 5 matches.
            if (search.Attributes != null && search.Attributes.Count > 0)
            {
                var list = new List<int>();
                search.Attributes.ForEach(delegate(List<int> x)
                {
                    x.ForEach(delegate(int d)
                    {
                        list.Add(d);
                    });
                });
                query = query.Where(x => x.RealtyAttribute.ToList().Where(d => list.Contains(d.AttributeId)).Count() > 0);
            }

            if (search.BrokerId > 0)
            {
                query = query.Where(x => x.ContactId == search.BrokerId);
            }

            // This is a substring match on the address text.
            if (!string.IsNullOrEmpty(search.DistanceCenterCaption))
            {
                query = query.Where(x => x.AddressText.Contains(search.DistanceCenterCaption));
            }

            // Only the first operation in the list is applied. The type filter below works the
            // same way.
            if (search.Operations != null && search.Operations.Count > 0)
            {
                var op = search.Operations[0];
                query = query.Where(x => x.OperationId == op);
            }

            if (search.PriceFrom > 0)
            {
                query = query.Where(x => x.PriceNum >= search.PriceFrom);
            }

            if (search.PriceTo > 0)
            {
                query = query.Where(x => x.PriceNum <= search.PriceTo);
            }

            if (search.Types != null && search.Types.Count > 0)
            {
                var type = search.Types[0];
                query = query.Where(x => x.TypeId == type);
            }


            return query;
        }
    }
}
