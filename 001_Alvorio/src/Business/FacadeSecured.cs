using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using MeltaNor.JalnoZo.vDataScraper.Business.Entities;

namespace MeltaNor.JalnoZo.vDataScraper.Business
{

    /// <summary>
    /// Most methods here catch any exception and report it as false, an empty list or zero, so
    /// callers must check the result. GetErrorsGrouped, GetFilters, GetLastResults and
    /// GetSecondToLastResults do not catch, so exceptions reach the caller.
    /// </summary>
    public class FacadeSecured : Facade, IDisposable
    {
        public FacadeSecured()
        {
        }

        ~FacadeSecured()
        {
            Dispose();
        }

        /// <summary>
        /// An existing advertiser is matched by OwnId together with SourceServerId. When one is
        /// found, nothing is written and the method still returns true, so true means the
        /// advertiser is present. It returns false only when the lookup, add or save throws.
        /// </summary>
        public bool CreateOrUpdateAdvertiser(Advertiser parsedClient)
        {
            try {
                var client = Context.AdvertiserSet.Where(x=> x.OwnId == parsedClient.OwnId && x.SourceServerId == parsedClient.SourceServerId).FirstOrDefault();
                // Only the insert path saves, and parsedClient itself becomes the tracked entity.
                if (client == null) {
                    client = parsedClient;
                    Context.AdvertiserSet.Add(client);
                    base.SaveContext();
                }
                return true;
            } catch (Exception ex) {
                return false;
            }
        }

        /// <summary>
        /// Создает или обновляет объект
        /// </summary>
        /// <param name="parsedRealty"></param>
        /// <returns></returns>
        public bool CreateOrUpdateRealty(Realty parsedRealty) {
            try {
                // CreateDate and CheckedDate are stamped on the parsed object before the lookup,
                // for both the insert and the update path. ModifyDate is filled only when it was
                // left at DateTime.MinValue.
                parsedRealty.CreateDate = parsedRealty.CheckedDate = DateTime.Now;
                if (parsedRealty.ModifyDate == default(DateTime))
                    parsedRealty.ModifyDate = DateTime.Now;
                // Uses the same identity key as advertisers. If several rows match, FirstOrDefault
                // takes the first.
                var realty = Context.RealtySet.Where(x=> x.OwnId == parsedRealty.OwnId && x.SourceServerId == parsedRealty.SourceServerId).FirstOrDefault();
                if (realty == null)
                {
                    realty = parsedRealty;
                    Context.RealtySet.Add(realty);
                }
                else
                {
                    // An existing row is changed in place through UpdateFrom, and the parsed
                    // object is not attached to the context.
                    realty.UpdateFrom(parsedRealty);
                }

                // A single save covers either the insert or the in-place update.
                base.SaveContext();
                return true;
            } catch (Exception ex) {
                return false;
            }
        }

        /// <summary>
        /// Записываем следующий индексный url, и url с детальными страницами объявлений
        /// </summary>
        /// <param name="detailsUrl"></param>
        /// <param name="nextIndexUrl"></param>
        /// <param name="sourceServerId"></param>
        /// <returns></returns>
        public bool SaveIndexPagesUrl(List<string> detailsUrl, string nextIndexUrl, int sourceServerId, int listFor)
        {
            try
            {
                // Each details URL becomes a non-index session tagged with listFor. No lookup is
                // done, so a repeated URL produces repeated rows.
                foreach (var url in detailsUrl)
                {
                    var session = new ActualSession();
                    session.SourceServerId = sourceServerId;
                    session.Url = url;
                    session.IsIndexUrl = false;
                    session.WhosUrl = listFor;
                    session.CreateDate = DateTime.Now;
                    Context.ActualSessionSet.Add(session);
                }
                // Only a non-empty nextIndexUrl adds a session with IsIndexUrl set to true.
                if(!String.IsNullOrEmpty(nextIndexUrl))
                {
                    var session = new ActualSession();
                    session.SourceServerId = sourceServerId;
                    session.Url = nextIndexUrl;
                    session.IsIndexUrl = true;
                    session.CreateDate = DateTime.Now;
                    Context.ActualSessionSet.Add(session);
                }

                base.SaveContext();
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Получить список неотработанных страниц [за сегодня]
        /// </summary>
        /// <returns></returns>
        public List<ActualSession> GetActualSessionList(int sourceServerId, long onlyBiggerThanId = 0)
        {
            // Starts as an empty list, so a failed query returns an empty list rather than null.
            var model = new List<ActualSession>();

            try
            {
                // The window runs from today's midnight to tomorrow's midnight, truncated on the
                // database side, and both ends are inclusive. For example, a call at 14:30 on day
                // D matches rows from D 00:00 through D+1 00:00. Passing the last processed ID as
                // onlyBiggerThanId moves forward through the list, and ordering by ID keeps that
                // stable.
                var to = DateTime.Now.AddDays(1).Date;
                model = Context.ActualSessionSet.Where(x => x.SourceServerId == sourceServerId && 
                    x.CreateDate != default(DateTime) && 
                    x.CreateDate >= DbFunctions.TruncateTime(DateTime.Now) &&
                    x.CreateDate <= DbFunctions.TruncateTime(to) &&
                    x.ID > onlyBiggerThanId)
                    .OrderBy(x=> x.ID).ToList();
            }
            catch (Exception ex)
            {

            }

            return model;
        }

        public List<DictionaryErrors> GetDicProblem()
        {
            var model = new List<DictionaryErrors>();
            try
            {
                // Returns at most 100 rows. No ordering is applied, so this code does not define
                // which rows are chosen.
                model = Context.DictionaryErrorsSet.Take(100).ToList();
            }
            catch
            {

            }

            return model;
        }

        public int GetDicProblemCount()
        {
            try
            {
                // Counts every row, unlike the 100-row cap in GetDicProblem. A failure returns 0,
                // the same value as an empty table.
                return Context.DictionaryErrorsSet.Count();
            }
            catch
            {

            }

            return 0;
        }



        public List<Errors> GetErrors(string fulltext, int categoryId,  int sourceServerId,int maximumRows, int startRowIndex)
        {
            var model = new List<Errors>();
            try
            {
                IQueryable<Errors> query = Context.ErrorsSet;

                // Entity Framework needs an ordering before Skip, so the newest-first order is
                // applied before the filters and paging are composed.
                query = query.OrderByDescending(c => c.CreateDate);

                // Contains becomes a substring match in the database query.
                if (!string.IsNullOrEmpty(fulltext))
                    query = query.Where(c => c.Value.Contains(fulltext) );

                if (categoryId > 0)
                    query = query.Where(c => c.Category == categoryId);

                if (sourceServerId > 0)
                    query = query.Where(c=> c.SourceServerId == sourceServerId);

                // Zero or negative values turn paging off. For example, startRowIndex 20 with
                // maximumRows 10 returns rows 21 to 30 of the filtered, newest-first list, while
                // maximumRows 0 returns everything after the skip.
                if (startRowIndex > 0)
                    query = query.Skip(startRowIndex);

                if (maximumRows > 0)
                    query = query.Take(maximumRows);

                model = query.ToList();
            }
            catch
            {

            }

            return model;
        }

        public int GetErrorsCount(string fulltext, int categoryId, int sourceServerId)
        {
            try
            {
                // Applies the same three filters as GetErrors but no ordering or paging, giving
                // the total row count for a pager. These filters must stay in step with GetErrors.
                IQueryable<Errors> query = Context.ErrorsSet;


                if (!string.IsNullOrEmpty(fulltext))
                    query = query.Where(c => c.Value.Contains(fulltext));

                if (categoryId > 0)
                    query = query.Where(c => c.Category == categoryId);

                if (sourceServerId > 0)
                    query = query.Where(c => c.SourceServerId == sourceServerId);


                return query.Count();
            }
            catch
            {

            }
            return 0;
        }

        public IEnumerable<IGrouping<string, Errors>> GetErrorsGrouped(string fulltext, int categoryId, int sourceServerId, int maximumRows, int startRowIndex)
        {

            // Paging happens before grouping, so the groups hold only the current page's rows, and
            // the grouping runs in memory.
            var query = GetErrors(fulltext, categoryId, sourceServerId, maximumRows, startRowIndex);


            // The group key is Value up to its first semicolon, so "Timeout;page 5" and
            // "Timeout;page 9" share the key "Timeout". A Value without a semicolon is its own
            // key.
            var model = query.GroupBy(x => x.Value.Split(new char[]{';'})[0]);

            return model;
        }


        public List<ServerSetting> GetFilters(int sourceId = -1)
        {
            var result = new List<ServerSetting>();

            // With a positive sourceId, the list holds that source's highest-ID setting, or a
            // single null when it has none. Otherwise all settings are loaded and grouped in
            // memory. GroupBy keeps the descending-ID order inside each group, so the first entry
            // of each group is its newest setting.
            if (sourceId > 0)
                result.Add(Context.ServerSettingSet.Where(x => x.SourceServerId == sourceId).OrderByDescending(x=> x.ID).FirstOrDefault());
            else
                Context.ServerSettingSet.OrderByDescending(x => x.ID).ToList().GroupBy(x => x.SourceServerId).ToList().ForEach(x => result.Add(x.ToList().FirstOrDefault()));
            return result;

        }


        public List<ServerResult> GetLastResults()
        {
            var from = DateTime.Now.Date;
            var to = DateTime.Now.AddDays(1).Date;
            // Loads today's results into memory and keeps the highest-ID result per source. It
            // uses the same inclusive midnight-to-midnight window as GetActualSessionList.
            var last = Context.ServerResultSet.Where(x => x.CreateDate >= DbFunctions.TruncateTime(from) && x.CreateDate <= DbFunctions.TruncateTime(to) ).ToList().GroupBy(x=> x.SourceServerId).Select(x=> x.OrderByDescending(d=> d.ID).FirstOrDefault()).ToList();
            
            return last;
        }

        public ServerResult GetSecondToLastResults(int sourceServerId)
        {
            var from = DateTime.Now.Date;
            var to = DateTime.Now.AddDays(1).Date;
            // Takes the source's two highest-ID results from today. second[1] is the one before
            // the latest, and null is returned when fewer than two exist.
            var second = Context.ServerResultSet.Where(x => x.SourceServerId == sourceServerId && x.CreateDate >= DbFunctions.TruncateTime(from) && x.CreateDate <= DbFunctions.TruncateTime(to)).OrderByDescending(d => d.ID).Take(2).ToList();

            if (second.Count > 1)
                return second[1];

            return null;

        }
    }
}
