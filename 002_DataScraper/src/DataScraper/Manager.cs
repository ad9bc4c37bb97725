/*
 * Moves one scraping run from a source server into the database. The constructor loads parse
 * settings and the newest serialized dictionaries. DoAction picks a job and records a ServerResult
 * row, then collects detail URLs and fetches, parses, converts and saves each detail page. URLs
 * come either from walking paginated index pages (GetUrlList, GetUrlListFromIndex,
 * ManageIndexDetail, IndexUrlResult) or from ActualSession rows left by an interrupted run
 * (CheckActualSession), and they land in advertiserUrlList or propertyUrlList. ParseSetting.State
 * is the shared progress object: timings and counters are added to it under a lock, it is pushed
 * to the web cache, and it is copied into the ServerResult row on each save. Each of DoAction's
 * three exit paths calls SaveAndShutDown, and the error path alone skips CleanSolution, so its
 * session rows stay for a later resume.
 */
using System;
using System.Collections.Generic;
using System.CodeDom;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Threading;
using System.Web.Caching;
using HtmlAgilityPack;
using MeltaNor.JalnoZo.vDataScraper.Business.Entities;
using MeltaNor.JalnoZo.vDataScraper.Business.Enums;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.Converters;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.DataClasses;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.Enums;
using MeltaNor.JalnoZo.vDataScraper.Business;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.PageParser.Default;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.PageParser;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.Settings;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.Converters.Base;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.Base;

namespace MeltaNor.JalnoZo.vDataScraper.DataScraper
{
    /// <summary>
    /// Routines for parsing coded that needs
    /// to split up on multiple portions for parallel
    /// working.
    /// </summary>
    /// <remarks>
    /// Manager handles data transfer from source to database.
    /// Multiple methods work together to parse and place data into
    /// database.
    /// </remarks>
    public class Manager
    {
        #region Properties

        /// <summary>
        /// class for managing !!!! parse setting
        /// </summary>
        public ParseSetting ParseSetting { get; set; }

        /// <summary>
        /// For prosess new server, source server and parametrs.
        /// </summary>
        public ServerSetting ServerSetting { get; set; }

        /// <summary>
        /// dictionaries and converters from and to names for parsing.
        /// </summary>
        public Dictionaries MyDic { get; set; }

        /// <summary>
        /// List of advertisers for parsing.
        /// </summary>
        List<string> advertiserUrlList;

        /// <summary>
        /// List of properties for parsing.
        /// </summary>
        List<string> propertyUrlList;

        /// <summary>
        /// List of threads for parallel parsing.
        /// </summary>
        protected List<Thread> MyThreads { get; set; }

        /// <summary>
        /// Start of parsing
        /// </summary>
        DateTime startParsingReal;

        /// <summary>
        /// How long can parser work
        /// </summary>
        protected DateTime runningTimeToMakePause;

        /// <summary>
        /// Static NLog logger for the class. The ForTest helpers use it in place of the Errors
        /// table, and GetUrlListFromIndex writes to it as well as to the database.
        /// </summary>
        private static NLog.Logger logger =
                        NLog.LogManager.GetCurrentClassLogger();

        #endregion

        #region Public Methods
        /// <summary>
        /// Inicialize instance of <see cref="Manager"/>.
        /// </summary>
        /// <param name="serverSetting">
        /// For jednoznačné určení serveru je třeba GUID.
        /// </param>
        public Manager(ServerSetting serverSetting, HttpContext context = null)
        {
            // Setting HttpContext.Current lets a thread started outside a request reach the
            // ASP.NET cache, which WriteObjectToCache needs. With no context given, progress is
            // simply not cached.
            if (context != null)
                HttpContext.Current = context;
            // MyThreads starts empty so that CheckSendSignals and Shutdown can loop over it
            // without a null check. Nothing in this class adds threads to it.
            MyThreads = new List<Thread>();
            ServerSetting = serverSetting;
            ParseSetting = new ParseSetting();
            // Settings are first loaded from a file keyed by the server name. A ServerName still
            // equal to "unknown" afterwards is treated as a failed load, and the serialized copy
            // stored on the server record is tried instead.
            ParseSetting.LoadSettingFromFile(ServerSetting.Name);
            if (ParseSetting.ServerName == "unknown" && !
                string.IsNullOrEmpty(ServerSetting.ParseSettingSerialized))
                ParseSetting =
                    SettingsConstants.DeSerialize<ParseSetting>(ServerSetting
                    .ParseSettingSerialized);
            // If neither source yields a server name the constructor throws, so a Manager is never
            // built without parse settings.
            if (ParseSetting.ServerName == "unknown")
                throw new Exception("Nepovedlo se načíst ParseSetiing");
            // The server record's name and id overwrite whatever the loaded settings held. Rows
            // written later (errors, results, session lookups) therefore belong to the server
            // passed in.
            ParseSetting.State.IsDebug = ParseSetting.Debug;
            ParseSetting.ServerName = ServerSetting.Name;
            ParseSetting.SourceServerId = ServerSetting.SourceServerId;
            using (FacadeSecured secure = new FacadeSecured())
            {
                // Only the dictionary row with the highest ID is loaded. With no rows MyDic stays
                // null, and converters receive null.
                var dict = secure.Context.DictSerializedSet.
                                        OrderByDescending(x => x.ID).
                                        FirstOrDefault();
                if (dict != null)
                    MyDic = Dictionaries.Load(dict.DicsSerialized);
            }
        }

        /// <summary>
        /// Basic method for noting type of activity.
        /// </summary>
        public void DoAction(WhatToRunEnum whatToRun, int count = int.MaxValue)
        {
            // Both the default int.MaxValue and 0 mean no limit was given, so the configured
            // CountToParse is used when it is positive. Example: with CountToParse 500,
            // DoAction(x) parses up to 500. With CountToParse 0, DoAction(x, 0) stays at
            // int.MaxValue. DoAction(x, 50) keeps 50.
            if (count == int.MaxValue || count == 0)
            {
                count = (ParseSetting.CountToParse > 0) ? ParseSetting.CountToParse : int.MaxValue;
            }

            // Passed by ref so that shutdown and result saving run at most once per call. For
            // example, if CleanSolution throws after the try block already saved, the catch
            // block's second SaveAndShutDown does nothing.
            bool savedAndShutDown = false;
            // Both clocks start now. RealTimeSpan in SendUpMessage and UpdateServerResult is
            // measured from startParsingReal.
            startParsingReal = runningTimeToMakePause = DateTime.Now;
            try
            {
                // Creates and saves the ServerResult row first, so ParsingResultId exists before
                // any detail save calls UpdateServerResult.
                SetParseSettingOnStart(whatToRun);
                switch (whatToRun)
                {
                    // Each case fills the URL list for its kind and then works through it page by
                    // page, bounded by count.
                    case WhatToRunEnum.GetAllProperties:
                        {
                            GetAllPropertyDetails(count);
                        }
                        break;
                    case WhatToRunEnum.GetAllAdvertisers:
                        {
                            GetAllClientDetails(count);
                        }
                        break;
                    case WhatToRunEnum.GetAllPropertiesOfMissingAdvertisers:
                        {
                            GettAllPropertyDetailsFromAdvertisers(count);
                        }
                        break;
                    // This job takes no count: it processes every stored advertiser of this server
                    // whose name is still "unknown".
                    case WhatToRunEnum.GetAllUncompleteAdvertisers:
                        {
                            GetAllUncompleteAdvertisers();
                        }
                        break;
                    // TestLookups and unlisted values do no work, but they still create, finalize
                    // and clean a ServerResult row.
                    case WhatToRunEnum.TestLookups:
                        break;
                    default:
                        break;
                }
                // On a normal finish the workers are stopped and the final figures written.
                // CleanSolution then deletes the session rows, so the next run starts fresh
                // instead of resuming.
                SaveAndShutDown(ref savedAndShutDown);
                CleanSolution();
            }
            // an abort can also come wrapped (EF's CommitFailedException when it stops a save)
            catch (Exception) when ((Thread.CurrentThread.ThreadState & System.Threading.ThreadState.AbortRequested) != 0)
            {
                // Mono raises the abort again at the end of every catch inside the clean-up: cancel it, and an Interrupt sent with it
                Thread.ResetAbort();
                // After ResetAbort, an Interrupt sent with the abort would fire at the next wait
                // inside the clean-up. Sleep(0) gives it a point to be raised and swallowed here
                // instead.
                try
                {
                    Thread.Sleep(0);
                }
                catch (ThreadInterruptedException)
                {
                }
                // The message goes onto the shared state, so UpdateServerResult puts "Aborted" in
                // front of the state summary in the result row.
                lock (ParseSetting.State)
                {
                    ParseSetting.State.Message = "Aborted";
                }
                // An aborted run still saves its figures and clears the session rows, so a later
                // run will not resume it.
                SaveAndShutDown(ref savedAndShutDown);
                CleanSolution();
            }
            catch (Exception ex)
            {
                // Any other failure records its message on the state and in the Errors table, then
                // saves. CleanSolution is not called, so the ActualSession rows remain for
                // CheckActualSession to resume from.
                lock (ParseSetting.State)
                {
                    ParseSetting
                        .State
                        .Message = "Error (" + ex.Message + ")";
                }
                LogError("DoActionMain", ex, string.Empty, "");
                SaveAndShutDown(ref savedAndShutDown);
            }
        }

        /// <summary>
        /// Fetches individual page from the server, parse it
        /// and gets data. Use for querying one object.
        /// </summary>
        public ClientDetail GetClientDetailForTest(string url,
                                          bool withSubitems,
                                          bool loadFromFile = false)
        {
            // Returns null if loading or parsing throws. If only conversion throws, the parsed
            // object is still returned, because retVal was set before the converter ran.
            ClientDetail retVal = null;
            try
            {
                // Uses a new parser and its own context, independent of any running job. This
                // method itself calls no SaveChanges.
                var parser = GetParserClient();

                parser.LoadParsedPage(url,
                                     null,
                                     loadFromFile);
                // withSubitems true maps to GetAllBranches for the parser; false maps to None.
                var moreStuff = (withSubitems) ? GetMoreStuffEnum.GetAllBranches : GetMoreStuffEnum.None;
                retVal = parser.GetDetail(moreStuff);
                using (FacadeSecured secured = new FacadeSecured())
                {

                    GetConverterClient().
                        ConvertAdvertiser(retVal, secured.Context);
                }
            }
            catch (Exception ex)
            {
                // Failures go only to the NLog log, not to the Errors table, and the caller gets
                // whatever retVal held at that moment.
                logger.LogException(NLog.LogLevel.Error, string.Empty, ex);
            }
            return retVal;
        }

        /// <summary>
        /// Fetches individual page from the server, parse it
        /// and gets data. Use for querying one object.
        /// </summary>
        public PropertyDetail GetPropertyDetailForTest(string url,
                                          bool loadFromFile = false)
        {
            // Returns null if loading or parsing throws, or the parsed object if only conversion
            // failed.
            PropertyDetail retVal = null;
            try
            {
                // The parser class is chosen by the server name in the settings, just as in a
                // normal run.
                var parser = GetParserRealty();

                parser.LoadParsedPage(url,
                                     null,
                                     loadFromFile);
                retVal = parser.GetDetail();
                using (FacadeSecured secured = new FacadeSecured())
                {
                    GetConverterRealty().
                        ConvertProperty(retVal, secured.Context);
                }
            }
            catch (Exception ex)
            {
                // The URL is written into the log message so a failing page can be found again.
                logger.LogException(NLog.LogLevel.Error,
                    string.Format("URL: '{0}'", url), ex);
            }
            return retVal;
        }

        /// <summary>
        /// Parses index page of the server and gets urls.
        /// </summary>
        /// <param name="psPath">
        /// <see cref="ParseSettingPath"/>
        /// </param>
        /// <param name="listFor">
        /// <see cref="UrlListForEnum"/>
        /// </param>
        /// <param name="countForAll">
        /// How many url can we parse out of index page.
        /// </param>
        public void GetUrlListFromIndex(ParseSettingPath psPath,
                                        UrlListForEnum listFor,
                                        int countForAll = int.MaxValue,
                                        int pathsItemIndex = 0,
                                        string startWithUrl = "")
        {
            List<string> list;
            var paths = psPath.GetPathForParsing();
            int counterForPath;
            // The overall limit is split across this path set's start URLs, with one added after
            // integer division so the parts add up to at least countForAll. Example: countForAll
            // 100 over 3 paths gives 100/3+1 = 34 per path. int.MaxValue stays unlimited.
            counterForPath = ((countForAll == int.MaxValue) ?
                int.MaxValue :
                ((countForAll / paths.Count) + 1));
            string nextPage;
            // Starting at pathsItemIndex lets a recovered run skip start URLs it had already
            // finished.
            for (int pol = pathsItemIndex; pol < paths.Count; pol++)
            {
                try
                {
                    // counter is the per-path budget and is reset for each start URL. countForAll
                    // is shared by all paths, and ManageIndexDetail lowers both by ref.
                    int counter = counterForPath;
                    // Once the shared budget is used up, the remaining start URLs are skipped.
                    if (countForAll <= 0)
                        break;
                    if (string.IsNullOrEmpty(startWithUrl))
                    {
                        nextPage = paths[pol];
                        // Jdeme na to.
                        using (FacadeSecured secured = new FacadeSecured())
                        {
                            // A fresh start URL is first stored as an index session row with no
                            // detail URLs. GetIndexesForRecovery later matches such rows against
                            // the paths to find where a run stopped.
                            secured
                                .SaveIndexPagesUrl(new List<string> { },
                                                   nextPage,
                                                   ServerSetting.SourceServerId,
                                                   (int)listFor);
                        }
                    }
                    else
                    {
                        // A resume URL from the session replaces only the first start URL handled.
                        // Clearing it makes the later paths begin from their own URLs.
                        nextPage = startWithUrl;
                        startWithUrl = string.Empty;
                    }
                    #region while (!string.IsNullOrEmpty(nextPage))
                    // ManageIndexDetail sets nextPage by ref. It returns empty when a budget runs
                    // out, there is no next link, the fetch or parse fails, or the next link
                    // equals the current page, and that empty value ends this loop.
                    while (!string.IsNullOrEmpty(nextPage))
                    {

                        list = ManageIndexDetail(psPath,
                               ref countForAll,
                               ref counter,
                               ref nextPage,
                               listFor);
                        // After parsing index page
                        if (list != null && list.Count > 0)
                        {
                            // The URLs of each index page are added to the run's list at once,
                            // before the next page is fetched.
                            IndexUrlResult(list, listFor, GetMoreStuffEnum.None);
                        }
                    }

                    #endregion
                }
                catch (ThreadAbortException)
                {
                    // Aborts are rethrown so a stop ends the whole walk. Other errors are logged,
                    // and the loop moves on to the next start URL.
                    throw;
                }
                catch (Exception ex)
                {
                    // The error is written both to NLog and to the Errors table, with the start
                    // URL of this path.
                    logger.LogException(NLog.LogLevel.Error, string.Empty, ex);
                    LogError("GetUrlListFromIndex", ex, paths[pol], "");
                }
            }
        }

        #endregion
        /// <summary>
        /// Tries to resume an interrupted run from this server's ActualSession rows. Rows are
        /// grouped by WhosUrl: advertiser and property rows are detail URLs that go straight back
        /// into the URL lists, and rows with a null group are index pages. If the newest index row
        /// is newer than the newest detail row, index walking was still going on, so the walk
        /// resumes through SetIndexParserCollections and the method returns true. Otherwise it
        /// returns false, and the caller starts a new walk with GetUrlList.
        /// </summary>
        protected virtual Boolean CheckActualSession(int count,
                                                     UrlListForEnum listFor,
                                                     GetMoreStuffEnum moreStuff)
        {
            var propId = 0L;
            List<ActualSession> remaining = new List<ActualSession>();
            List<ActualSession> advertisers = new List<ActualSession>();
            List<ActualSession> properties = new List<ActualSession>();
            using (FacadeSecured sec = new FacadeSecured())
            {
                if (sec.Context.ActualSessionSet
                    .Where(x => x.SourceServerId ==
                                                      ServerSetting.SourceServerId).Count() > 0)
                {
                    var lastDetailUrlId = 0L;
                    // The second-to-last result's ActualDetailUrlId (0 when unset or absent) is
                    // passed on as the last detail URL reached, to choose which session rows come
                    // back.
                    var res = sec.GetSecondToLastResults(ServerSetting.SourceServerId);
                    if (res != null)
                    {
                        lastDetailUrlId = (res.ActualDetailUrlId == null) ? 0L : (long)res.ActualDetailUrlId;
                    }

                    var session = sec.GetActualSessionList(ServerSetting.SourceServerId,
                                                           lastDetailUrlId);
                    var sessionsByList = session.GroupBy(x => x.WhosUrl);

                    var listSessions = sessionsByList.FirstOrDefault(x => x.Key == (int)UrlListForEnum.Advertiser);
                    if (listSessions != null)
                        advertisers = listSessions.ToList();

                    listSessions = sessionsByList.FirstOrDefault(x => x.Key == (int)UrlListForEnum.Property);
                    if (listSessions != null)
                        properties = listSessions.ToList();

                    // The last element's ID is taken as the newest row of each detail list, or 0
                    // when the list is empty. propId is the larger of the two.
                    var lastAdv = (advertisers.Count > 0) ? advertisers[advertisers.Count - 1].ID : 0L;
                    var lastProp = (properties.Count > 0) ? properties[properties.Count - 1].ID : 0L;
                    propId = Math.Max(lastAdv, lastProp);

                    listSessions = sessionsByList.FirstOrDefault(x => x.Key == null);
                    if (listSessions != null)
                        remaining = listSessions.ToList();
                }
            }
            SetPropOrAdverCollections(advertisers.Select(x => x.Url).ToList(),
                                      properties.Select(x => x.Url).ToList(),
                                      moreStuff);

            // Example: newest detail row ID 40 and newest index row ID 55 means index pages were
            // stored after the last detail URLs, so walking resumes and true is returned. With
            // index row ID 30 the method returns false.
            if (remaining.Count > 0 &&
                propId < remaining[remaining.Count - 1].ID)
            {
                lock (ParseSetting.State)
                {
                    // Resumed index pages are counted as already visited in the progress figures.
                    ParseSetting
                        .State
                        .IndexPages += remaining.Count;
                }
                // The count left for the walk is reduced by the larger restored detail list.
                // Example: count 1000 with 300 advertiser rows and 0 property rows leaves 700.
                SetIndexParserCollections(
                    count - Math.Max(advertisers.Count,
                                    properties.Count),
                    listFor,
                    moreStuff,
                    remaining);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Check probslems on thread suspended or continuing
        /// </summary>
        protected void CheckSendSignals(int sleepForSecs = 0)
        {
            // Mono now and then loses an abort in the catches of the parsers and converters (seen when EF had wrapped
            // it into a CommitFailedException), though the thread stays AbortRequested: raise it again here
            if ((Thread.CurrentThread.ThreadState & System.Threading.ThreadState.AbortRequested) != 0)
            {
                // ResetAbort followed by Abort raises a new ThreadAbortException here, outside the
                // catch blocks that lost the first one.
                Thread.ResetAbort();
                Thread.CurrentThread.Abort();
            }
            // A positive sleepForSecs suspends every live worker and then blocks the calling
            // thread for that many seconds. The workers are not resumed here; that happens only
            // when RunningFromPaused is seen later.
            if (sleepForSecs > 0)
            {
                foreach (var th in MyThreads)
                    if (th.IsAlive)
                        th.Suspend();
                Thread.Sleep(sleepForSecs * 1000);
            }
            // A pause suspends the workers and then the calling thread itself. The thread
            // continues only when another thread resumes it or aborts it.
            if (ParseSetting.State.State == ParserStateEnum.Paused)
            {
                foreach (var th in MyThreads)
                    if (th.IsAlive)
                        th.Suspend();
                Thread.CurrentThread.Suspend();
                // only a stop wakes a paused run (resuming sets RunningFromPaused first): take its abort here
                if (ParseSetting.State.State == ParserStateEnum.Paused)
                    Thread.Sleep(Timeout.Infinite);
                return;
            }
            // RunningFromPaused acts once: the workers are resumed and the state is set back to
            // Running, so this branch does not repeat on the next check.
            if (ParseSetting.State.State == ParserStateEnum.RunningFromPaused)
            {
                foreach (var th in MyThreads)
                    if (th.IsAlive)
                        th.Resume();
                lock (ParseSetting.State)
                {
                    ParseSetting.State.State = ParserStateEnum.Running;
                }
            }
        }

        /// <summary>
        /// Create array of <see cref="Errors"/>  for
        /// saving to DB.
        /// </summary>
        protected void CreateDBErrorObjectFromParserSettingErrors(DataScraperEntities context)
        {
            // Errors queued on ParseSetting.Errors are attached to the caller's context and are
            // written only by the caller's SaveChanges. The list is then cleared so the next page
            // does not add the same rows again.
            context
                .ErrorsSet
                .AddRange(ParseSetting.Errors);
            lock (ParseSetting.State)
            {
                // ErrorsCount counts these queued errors only; rows written through LogError are
                // not added to it.
                ParseSetting.State.ErrorsCount += ParseSetting.Errors.Count;
            }
            ParseSetting.Errors.Clear();
        }

        /// <summary>
        /// Gets collection of <see cref="ClientDetail"/>
        /// </summary>
        /// <param name="count">
        /// Maximum items to parse.
        /// </param>
        /// <returns>
        /// <see cref="ClientDetail"/>
        /// </returns>
        protected virtual void GetAllClientDetails(int count = int.MaxValue)
        {
            // A new list drops URLs left from an earlier call on this instance. CheckActualSession
            // and GetUrlList then fill it through SetPropOrAdverCollections and IndexUrlResult.
            advertiserUrlList = new List<string>();
            // A resumed session with pending index pages fills the list by itself. Otherwise index
            // pages are walked from the first start URL.
            if (!CheckActualSession(count, UrlListForEnum.Advertiser, GetMoreStuffEnum.None))
                GetUrlList(count, UrlListForEnum.Advertiser, GetMoreStuffEnum.None);
            foreach (var url in advertiserUrlList)
            {
                try
                {
                    // Progress is published and pause or stop signals are checked before each
                    // page, so pausing and stopping take effect between pages.
                    SendUpMessage();
                    CheckSendSignals();
                    // A failed fetch has already been logged by GetStream and returns null, so the
                    // URL is skipped.
                    var stream = GetStream(url, false);
                    if (stream != null)
                        ManageAdvertiserDetail(stream, url, GetMoreStuffEnum.None);
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ex)
                {
                    // Entity validation failures are logged with per-property messages in place of
                    // the exception. One bad page does not end the loop.
                    LogError("GetAllClientDetailsDB", null, url, GetDBEntityValidationProblem(ex));

                }
                catch (Exception ex)
                {
                    // Any other failure is logged with the URL, and the loop continues with the
                    // next one.
                    LogError("GetAllClientDetails", ex, url);
                }
            }
        }

        /// <summary>
        /// Gets collection of <see cref="PropertyDetail"/>
        /// </summary>
        /// <param name="count">
        /// Maximum items to parse.
        /// </param>
        /// <returns>
        /// PropertyDetail
        /// </returns>
        protected virtual void GetAllPropertyDetails(int count = int.MaxValue)
        {
            // Same flow as GetAllClientDetails, but for property detail pages and propertyUrlList.
            propertyUrlList = new List<string>();
            if (!CheckActualSession(count, UrlListForEnum.Property, GetMoreStuffEnum.None))
                GetUrlList(count, UrlListForEnum.Property, GetMoreStuffEnum.None);
            // Each URL is fetched, parsed, converted and saved on its own, so a failure affects
            // only that page.
            foreach (var url in propertyUrlList)
            {
                try
                {
                    SendUpMessage();
                    CheckSendSignals();
                    // A null stream means the fetch failed and has been logged, so the page is
                    // skipped.
                    var stream = GetStream(url, false);
                    if (stream != null)
                        ManagePropertyDetail(stream, url);
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ex)
                {
                    // Entity validation failures are logged with each failing property and
                    // message.
                    LogError("GetAllPropertyDetailsDB", null, url, GetDBEntityValidationProblem(ex));
                }
                catch (Exception ex)
                {
                    // Other failures are logged with the URL, and the next URL is processed.
                    LogError("GetAllPropertyDetails", ex, url);
                }
            }
        }
        /// <summary>
        /// Gets collection of <see cref="ClientDetail"/>
        /// </summary>
        /// <returns>
        /// <see cref="ClientDetail"/>
        /// </returns>
        protected virtual void GetAllUncompleteAdvertisers()
        {

            // Fills advertiserUrlList with stored advertisers whose name is still "unknown", so
            // that their pages are fetched and converted again.
            GetAllUncompleteAdvertisersSource();
            // the null at the end marks the end of the queue for ManagerAsync
            foreach (var url in advertiserUrlList.Where(x => x != null))
            {
                try
                {
                    // As in the other detail loops, progress is sent and signals are checked
                    // before each fetch.
                    SendUpMessage();
                    CheckSendSignals();
                    var stream = GetStream(url, false);
                    if (stream != null)
                        ManageAdvertiserDetail(stream, url, GetMoreStuffEnum.None);
                }
                catch (System.Data.Entity.Validation.DbEntityValidationException ex)
                {
                    // Validation failures are logged per property, and the loop goes on.
                    LogError("GetAllUncompleteAdvertisersDB", null, url, GetDBEntityValidationProblem(ex));

                }
                catch (Exception ex)
                {
                    // Other failures are logged with the URL of the advertiser that failed.
                    LogError("GetAllUncompleteAdvertisers", ex, url);
                }
            }
        }

        /// <summary>
        /// Gets collection of source of <see cref="ClientDetail"/>
        /// </summary>
        /// <returns>
        /// <see cref="ClientDetail"/>
        /// </returns>
        protected void GetAllUncompleteAdvertisersSource()
        {
            var remaining = new List<string> { };
            using (FacadeSecured sec = new FacadeSecured())
            {
                // Selects the source URLs of this server's advertisers whose Name is "unknown",
                // using a context that is closed right after.
                remaining = sec.Context.
                                AdvertiserSet.
                                Where(x => x.Name == "unknown" &&
                                x.SourceServerId == ParseSetting.SourceServerId).
                                Select(x => x.SourceUrl).
                                ToList();
            }
            // The list goes through SetPropOrAdverCollections, so the null entry is also counted
            // in IndexGainedUrls.
            remaining.Add(null);
            SetPropOrAdverCollections(remaining, null, GetMoreStuffEnum.None);
        }

        /// <summary>
        /// Turns an Entity Framework validation exception into text: one heading line per failing
        /// entity with its type name and entry state, then one "- Property" line per failed
        /// property, each ending with a newline.
        /// </summary>
        protected string GetDBEntityValidationProblem(System.Data.Entity.Validation.DbEntityValidationException exception)
        {
            StringBuilder retVal = new StringBuilder();
            foreach (var item in exception.EntityValidationErrors)
            {
                retVal.AppendFormat(
                        "Entity of type \"{0}\" in state \"{1}\" has the following validation errors:\n",
                        item.Entry.Entity.GetType().Name, item.Entry.State);
                foreach (var error in item.ValidationErrors)
                {
                    retVal.AppendFormat("- Property: \"{0}\", Error: \"{1}\"\n",
                                          error.PropertyName, error.ErrorMessage);
                }
            }
            return retVal.ToString();
        }
        /// <summary>
        /// Parse session from one folder index and ready actual state to
        /// start of parsing from saved point
        /// </summary>
        protected void GetIndexesForRecovery(int maxCount,
                                List<ActualSession> indexSession,
                                List<ParseSettingPath> collection,
                                out int psPathIndex,
                                out int pathsItemIndex)
        {
            // Walks every path set and start URL in order and stops at the first start URL that is
            // missing from the session. The out values then point at the last start URL that was
            // found, or stay 0 and 0. Example: paths A, B, C with A and B in the session give
            // pathsItemIndex 1, which is B.
            var urls = indexSession.Select(x => x.Url).ToList();
            psPathIndex = pathsItemIndex = 0;
            for (int psPIndex = 0;
                     psPIndex < collection.Count;
                     psPIndex++)
            {
                var urlsPath = collection[psPIndex].GetPathForParsing();
                for (int pol = 0; pol < urlsPath.Count; pol++)
                {
                    if (urls.Contains(urlsPath[pol]))
                    {
                        psPathIndex = psPIndex;
                        pathsItemIndex = pol;
                    }
                    else
                    {
                        // Returning at the first gap ends the search in later path sets too, so
                        // only an unbroken run of started URLs counts as done.
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Gets stream from the webserver.
        /// </summary>
        /// <param name="url">
        /// Url for getting stream.
        /// </param>
        /// <param name="isIndexStream">
        /// States if we get index stream or detail stream for
        /// calcualting time of parsing duration.
        /// </param>
        protected Stream GetStream(string url, Boolean isIndexStream = false)
        {
            try
            {
                // Reading everything into a MemoryStream closes the network stream at once and
                // gives the parsers a seekable stream starting at position 0.
                DateTime dtGetStart = DateTime.Now;
                MemoryStream ms = new MemoryStream();
                using (var locStream = PageParserBase.GetStream(url))
                {
                    locStream.CopyTo(ms);
                    ms.Position = 0;
                }
                DateTime dtGetStop = DateTime.Now;
                // The download time is added to the index or detail total under the state lock,
                // because other threads may update the same state object.
                lock (ParseSetting.State)
                {
                    if (isIndexStream)
                        ParseSetting.State.IndexStream += dtGetStop - dtGetStart;
                    else
                        ParseSetting.State.DetailStream += dtGetStop - dtGetStart;
                }
                return ms;

            }

            catch (Exception ex)
            {
                // Fetch failures are logged with the URL and turned into a null return, and every
                // caller shown then skips the page.
                LogError("GetStream", ex, url);
            }
            return null;
        }

        protected virtual void GettAllPropertyDetailsFromAdvertisers(int count = int.MaxValue)
        {

        }

        /// <summary>
        /// Gets urls.
        /// </summary>
        protected void GetUrlList(int count,
                                  UrlListForEnum listFor,
                                  GetMoreStuffEnum moreStuff,
                                  int psPathIndex = 0,
                                  int pathsItemIndex = 0,
                                  string startWithUrl = "")
        {
            // Splits count over the index path sets with integer division. Example: count 1000
            // over 3 sets gives 333 each, and int.MaxValue over 3 sets becomes the finite limit
            // 715827882.
            var psIndex = GetIndexPathsCollection(listFor);
            var counter = count / psIndex.Count;

            // Resuming starts at psPathIndex. Only that first set gets the recovered start index
            // and URL; later sets start from their beginning.
            for (int psPIndex = psPathIndex;
                     psPIndex < psIndex.Count;
                     psPIndex++)
                GetUrlListFromIndex(psIndex[psPIndex],
                                    listFor,
                                    counter,
                                    psPIndex == psPathIndex ? pathsItemIndex : 0,
                                    psPIndex == psPathIndex ? startWithUrl : "");
        }

        /// <summary>
        /// Sets result of list url parsing for futher processing
        /// </summary>
        protected virtual void IndexUrlResult(List<string> list, UrlListForEnum listFor, GetMoreStuffEnum moreStuff)
        {
            // Appends the URLs of one index page to the list for its kind, creating the list when
            // needed. Other kinds are ignored.
            switch (listFor)
            {
                case UrlListForEnum.Property:
                    {
                        if (propertyUrlList == null)
                            propertyUrlList = new List<string>();
                        propertyUrlList.AddRange(list);
                        break;
                    }
                case UrlListForEnum.Advertiser:
                    {
                        if (advertiserUrlList == null)
                            advertiserUrlList = new List<string>();
                        advertiserUrlList.AddRange(list);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Write error to DB
        /// </summary>
        protected void LogError(string category, Exception ex, string url, string message = "")
        {
            // Opens its own context and saves at once, so the error row is written independently
            // of any context the caller holds.
            using (FacadeSecured secured = new FacadeSecured())
            {
                // The text is the category, then the exception's message, source, target and stack
                // trace when given, then the inner exception in the same form when it has a
                // message, then the extra message. Example: LogError("GetStream", null, url)
                // stores just "GetStream".
                string messageToLog =
                       String.Format("{0}{1}{2}{3}",
                       category,
                       (ex != null) ? "; " + ex.Message + " Source:(" + ex.Source +
                                      ") Target:(" + ex.TargetSite +
                                      ")---------StackTrace>" +
                                      ex.StackTrace + "<---------/StackTrace" :
                                      string.Empty,
                       (ex != null && ex.InnerException != null &&
                                      !string.IsNullOrEmpty(ex.InnerException.Message)) ? ";- " + ex.InnerException.Message + " Source:(" +
                                      ex.InnerException.Source + ") Target:(" +
                                      ex.InnerException.TargetSite +
                                      ")---------StackTrace>" +
                                      ex.InnerException.StackTrace + "<---------/StackTrace" :
                                      string.Empty,
                       (!string.IsNullOrEmpty(message)) ? "; " + message : string.Empty
                       );
                // These rows always get the System category and the run's server id. Unlike
                // CreateDBErrorObjectFromParserSettingErrors, this does not raise ErrorsCount.
                secured
                    .Context
                    .ErrorsSet
                    .Add(new Errors
                    {
                        Category = (int)ErrorTypeEnum.System,
                        CreateDate = DateTime.Now,
                        SourceServerId = ParseSetting.SourceServerId,
                        SourceUrl = url,
                        Value = messageToLog
                    });
                secured.Context.SaveChanges();
            }
        }

        /// <summary>
        /// Parse advertiser detail page and save it into DB
        /// </summary>
        protected void ManageAdvertiserDetail(Stream stream, string url, GetMoreStuffEnum moreStuff)
        {
            // A new parser for each page carries no state over from the previous page.
            var parser = GetParserClient();
            // The timestamps split the page's time into load, extraction, conversion and save,
            // reported together through SetDetailTime.
            var dtParseStart = DateTime.Now;
            parser.LoadParsedPage(stream,
                                                       url,
                                                       ParseSetting.Encoding,
                                                       false);
            var dtXpathStart = DateTime.Now;
            var item = parser.GetDetail(moreStuff);
            using (FacadeSecured secured = new FacadeSecured())
            {
                var dtConvParseStart = DateTime.Now;
                // Conversion works on the same context that is saved below. Whatever the converter
                // adds, the queued parser errors and the ServerResult update are therefore written
                // in one SaveChanges.
                GetConverterClient()
                    .ConvertAdvertiser(item,
                                   secured
                                   .Context);
                var dtConvertParseEnd = DateTime.Now;
                CreateDBErrorObjectFromParserSettingErrors(secured.Context);

                // Records progress and points ActualDetailUrlId at this URL's session row. With
                // final left true, the server totals are also recounted after every page.
                UpdateServerResult(secured.Context,url);

                var dtContextSaveStart = DateTime.Now;
                secured.Context.SaveChanges();
                var dtContextSaveEnd = DateTime.Now;
                lock (ParseSetting.State)
                    ParseSetting
                        .State
                        .SetDetailTime(dtXpathStart - dtParseStart,
                                        dtConvParseStart - dtXpathStart,
                                        dtConvertParseEnd - dtConvParseStart,
                                        dtContextSaveEnd - dtContextSaveStart);
            }
        }

        /// <summary>
        /// Parse index page of server and extract urls for parsing.
        /// </summary>
        protected List<string> ManageIndexDetail(ParseSettingPath psPath,
                                                 ref int countForAll,
                                                 ref int counter,
                                                 ref string nextPage,
                                                 UrlListForEnum listFor)
        {
            // Returns an empty list when the fetch fails or anything throws.
            var retVal = new List<string> { };
            var oldNextPage = nextPage;
            try
            {
                var stream = GetStream(nextPage, true);
                if (stream != null)
                {
                    var dtParseStart = DateTime.Now;
                    // A new IndexPageParser per page, built from the path settings, finds both the
                    // detail URLs and the next-page link.
                    var indexParser = new PageParser.Default.Base.IndexPageParser(psPath);
                    indexParser.LoadParsedPage(stream,
                                (nextPage),
                                ParseSetting.Encoding);

                    var dtXpathStart = DateTime.Now;
                    retVal = indexParser.ParseIndexPage();

                    var dtConvParseStart = DateTime.Now;
                    // Both budgets drop by the number of URLs found, and paging goes on only while
                    // both stay positive and a next link exists. Example: counter 34, a page gives
                    // 20 and 14 remain, so the next page is followed. If that page also gives 20,
                    // counter reaches -6 and the walk stops.
                    countForAll = countForAll - retVal.Count;
                    counter = counter - retVal.Count;
                    if (countForAll > 0 &&
                        counter > 0 &&
                        !string.IsNullOrEmpty(indexParser.NextPageUrl))
                    {
                        nextPage = indexParser.NextPageUrl;
                    }
                    else
                    {
                        nextPage = string.Empty;
                    }
                    var dtConvertParseEnd = DateTime.Now;
                    using (FacadeSecured secured = new FacadeSecured())
                    {
                        // The found URLs and the URL-decoded next page are stored as session rows
                        // for this server and kind, giving a resume the URLs and the page to
                        // continue from.
                        secured
                             .SaveIndexPagesUrl(retVal,
                                 System.Web.HttpUtility.UrlDecode(nextPage),
                                 ServerSetting.SourceServerId,
                                 (int)listFor);
                    }
                    var dtSaveEnd = DateTime.Now;
                    // Index timings and counters are updated together under one lock, so readers
                    // never see half of an update.
                    lock (ParseSetting.State)
                    {
                        ParseSetting
                            .State
                            .SetIndexTime(dtXpathStart - dtParseStart,
                                          dtConvParseStart - dtXpathStart,
                                          dtSaveEnd - dtConvertParseEnd);
                        ParseSetting
                            .State
                            .IndexPages += 1;
                        ParseSetting
                            .State
                            .IndexGainedUrls += retVal.Count;

                    }
                }
            }
            catch (System.Data.Entity.Validation.DbEntityValidationException ex)
            {
                // On a validation failure nextPage is usually unchanged, and the check below then
                // ends the walk.
                LogError("ManageIndexDetailDB", null, nextPage, GetDBEntityValidationProblem(ex));

            }
            catch (Exception ex)
            {

                LogError("ManageIndexDetail", ex, nextPage);
            }
            // If nextPage did not change (the fetch failed, something threw before it was set, or
            // the page linked to itself), the walk ends so the caller's loop cannot repeat one
            // page forever.
            if (oldNextPage == nextPage)
            {
                nextPage = string.Empty;
            }
            return retVal;
        }

        /// <summary>
        /// Manage Url stream into DB
        /// </summary>
        protected void ManagePropertyDetail(Stream stream, string url)
        {
            // Same steps as ManageAdvertiserDetail, using the property parser and converter chosen
            // by server name.
            var parser = GetParserRealty();
            var dtParseStart = DateTime.Now;
            parser.LoadParsedPage(stream,
                                                       url,
                                                       ParseSetting.Encoding,
                                                       false);
            var dtXpathStart = DateTime.Now;
            var item = parser.GetDetail();
            var dtConvParseStart = DateTime.Now;
            using (FacadeSecured secured = new FacadeSecured())
            {
                // Conversion time is measured from after the context is opened, so creating the
                // context falls into none of the four reported times.
                var dtConvertStart = DateTime.Now;
                GetConverterRealty()
                    .ConvertProperty(item,
                                   secured
                                   .Context);
                var dtConvertParseEnd = DateTime.Now;
                // Parser errors for this page are attached to the same context before the save.
                CreateDBErrorObjectFromParserSettingErrors(secured.Context);

                // Progress and the resume pointer for this URL go into the same save as the
                // converted data.
                UpdateServerResult(secured.Context,url);

                var dtContextSaveStart = DateTime.Now;
                secured.Context.SaveChanges();
                var dtContextSaveEnd = DateTime.Now;
                lock (ParseSetting.State)
                    ParseSetting
                        .State
                        .SetDetailTime(dtXpathStart - dtParseStart,
                                        dtConvParseStart - dtXpathStart,
                                        dtConvertParseEnd - dtConvertStart,
                                        dtContextSaveEnd - dtContextSaveStart);
            }
        }

        /// <summary>
        /// Could send up message, status of parsing
        /// </summary>
        protected void SendUpMessage()
        {
            // Refreshes the elapsed time, then stores the whole state object in the web cache
            // under the current thread's name for five minutes. An unnamed thread or a missing
            // HttpContext means nothing is cached.
            lock (ParseSetting.State)
                ParseSetting.State.RealTimeSpan = DateTime.Now - startParsingReal;
            WriteObjectToCache(Thread.CurrentThread.Name,
                                ParseSetting.State,
                                DateTime.Now.AddMinutes(5),
                                CacheItemPriority.Normal);
        }

        /// <summary>
        /// Sets actual index page urls based on session url
        /// </summary>
        protected virtual void SetIndexParserCollections(int count,
                                        UrlListForEnum listFor,
                                        GetMoreStuffEnum moreStuff,
                                        List<ActualSession> indexSession)
        {
            // With no index session rows there is nothing to resume, and nothing is done.
            if (indexSession != null && indexSession.Count > 0)
            {
                var psPath = GetIndexPathsCollection(listFor);
                int psPathIndex;
                int pathsItemIndex;
                // Finds the path set and start URL reached, then walks on from the URL of the last
                // index session row.
                GetIndexesForRecovery(count,
                                      indexSession,
                                      psPath,
                                      out psPathIndex,
                                      out pathsItemIndex);
                GetUrlList(count,
                           listFor,
                           moreStuff,
                           psPathIndex,
                           pathsItemIndex,
                           indexSession[indexSession.Count - 1].Url);
            }
        }

        /// <summary>
        /// Sets actual advertiser and property urls based on session url
        /// </summary>
        protected virtual void SetPropOrAdverCollections(List<string> advertiserSession,
                                                 List<string> propertySession,
                                                 GetMoreStuffEnum moreStuff)
        {
            // Restored URLs are appended to the run's list, which is created if needed, and the
            // progress counter is raised under the state lock.
            if (propertySession != null && propertySession.Count > 0)
            {
                if (propertyUrlList == null)
                    propertyUrlList = new List<string>();
                propertyUrlList.AddRange(propertySession);
                lock (ParseSetting.State)
                {
                    ParseSetting.State.IndexGainedUrls += propertyUrlList.Count;
                }
            }
            if (advertiserSession != null && advertiserSession.Count > 0)
            {
                if (advertiserUrlList == null)
                    advertiserUrlList = new List<string>();
                advertiserUrlList.AddRange(advertiserSession);
                lock (ParseSetting.State)
                {
                    ParseSetting.State.IndexGainedUrls += advertiserUrlList.Count;
                }
            }
        }

        /// <summary>
        /// Inicialize work for cleening after abort or suspend.
        /// </summary>
        protected void Shutdown()
        {
            // A current thread that is waiting is interrupted first. Each worker is then aborted
            // and joined, so all workers have ended before the state becomes Stopped.
            if (Thread.CurrentThread.ThreadState == System.Threading.ThreadState.WaitSleepJoin)
                Thread.CurrentThread.Interrupt();
            if (MyThreads != null)
            {
                foreach (var item in MyThreads)
                {
                    item.Abort();
                    item.Join();
                }
            }
            lock (ParseSetting.State)
            {
                ParseSetting.State.State = ParserStateEnum.Stopped;
            }
        }

        /// <summary>
        /// Write into DB record about parsing results
        /// </summary>
        protected void UpdateServerResult(MeltaNor.JalnoZo.vDataScraper.
                    Business.Entities.DataScraperEntities context,
            string actualUrl,
            Boolean final = true)
        {
            // Finds the detail session row for this URL, if there is one. With a null URL, as from
            // SaveParsingResult, ActualDetailUrlId keeps its value.
            ActualSession act = null;
            if (!string.IsNullOrEmpty(actualUrl))
            {
                act = context.
                    ActualSessionSet.
                    FirstOrDefault(x => x.SourceServerId
                                            ==
                                        this.ServerSetting.SourceServerId &&
                                     x.Url == actualUrl &&
                                        x.IsIndexUrl == false);
            }
            // Updates the row created by SetParseSettingOnStart. If that row is missing, nothing
            // is changed.
            var parserResult = context.
                                  ServerResultSet.
                                  FirstOrDefault(x => x.ID
                                                        ==
                                                      ParseSetting.State.ParsingResultId);
            if (parserResult != null)
            {
                // Elapsed time is refreshed first so ParsingTime is current. It is stored in whole
                // seconds: 150.9 s becomes 150.
                lock (ParseSetting.State)
                    ParseSetting.State.RealTimeSpan = DateTime.Now - startParsingReal;
                parserResult.AllDetailUrlCount = ParseSetting.State.IndexGainedUrls;
                parserResult.CreateDate = DateTime.Now;
                parserResult.ErrorsCount = ParseSetting.State.ErrorsCount;
                parserResult.InsertedCount = ParseSetting.State.InsertedCount;
                parserResult.ParsingTime = (int)ParseSetting.State.RealTimeSpan.TotalSeconds;
                parserResult.SourceServerId = ParseSetting.SourceServerId;
                parserResult.UpdatedCount = ParseSetting.State.UpdatedCount;
                parserResult.WhichMethod = (int)ParseSetting.State.ActualProcess;
                // final adds the message and the full counts of advertisers, contacts and realties
                // for this server. Every caller shown uses the default true, so these counts run
                // after each page.
                if (final)
                {
                    // The message is State.Message followed by " ; " when one is set, then the
                    // state's own text.
                    parserResult.Message = ((!string.IsNullOrEmpty(ParseSetting.State.Message)) ?
                        ParseSetting.State.Message + " ; " : string.Empty) + ParseSetting.State.ToString();
                    parserResult.AdvertiserCount = context.
                        AdvertiserSet.
                        Where(x => x.SourceServerId
                                            ==
                                        this.ServerSetting.SourceServerId).Count();
                    parserResult.BrokerCount = context.
                        ContactSet.
                        Where(x => x.SourceServerId
                                                ==
                                            this.ServerSetting.SourceServerId).Count();
                    parserResult.RealtyCount = context.
                        RealtySet.
                        Where(x => x.SourceServerId
                                            ==
                                        this.ServerSetting.SourceServerId).Count();
                }
                // Pointing the result at the last detail session row records how far the run got.
                if (act != null)
                    parserResult.ActualDetailUrlId = act.ID;
            }
        }

        /// <summary>
        /// Cache manipulation
        /// </summary>
        protected void WriteObjectToCache(string cacheId,
                                          object data,
                                          DateTime validUntil,
                                          CacheItemPriority priority = CacheItemPriority.Normal)
        {
            // Uses absolute expiry at validUntil, no sliding expiration, no dependency and no
            // removal callback. Insert replaces any entry with the same key.
            if (!string.IsNullOrEmpty(cacheId))
            {
                if (HttpContext.Current != null)
                    HttpContext.Current.Cache.
                        Insert(cacheId,
                               data,
                               null,
                               validUntil,
                               Cache.NoSlidingExpiration,
                               priority,
                               null);
            }
        }

        #region After end of parsing
        /// <summary>
        /// After successfull end of parsing leave solution without nothing.
        /// </summary>
        private void CleanSolution()
        {
            using (FacadeSecured secu = new FacadeSecured())
            {
                // Clears the resume pointer on this run's result row and deletes every session row
                // of this server in one save, so the next run has nothing to resume.
                var serverResult = secu.Context.
                                        ServerResultSet.
                                            Where(x => x.ID ==
                                                        ParseSetting.State.ParsingResultId).
                                            FirstOrDefault();
                if (serverResult != null)
                {
                    serverResult.ActualDetailUrlId = null;
                }
                var acSes = secu.Context.
                    ActualSessionSet.
                    Where(x => x.SourceServerId == ServerSetting.SourceServerId).
                    ToList();
                secu.Context.
                    ActualSessionSet.
                    RemoveRange(acSes);
                secu.Context.SaveChanges();
            }
        }

        #endregion
        /// <summary>
        /// Picks the property converter by ParseSetting.ServerName. Two server names have their own
        /// converter classes, any other name uses PropertyConverterBase, and all of them get the
        /// settings and dictionaries.
        /// </summary>
        private PropertyConverterBase GetConverterRealty()
        {
            switch (ParseSetting.ServerName)
            {
                case "sReality":
                    return new SrealityPropertyConverter(this.ParseSetting, this.MyDic);
                case "RealtyMix":
                    return new RealtyMixPropertyConverter(this.ParseSetting, this.MyDic);
                default:
                    return new PropertyConverterBase(this.ParseSetting, this.MyDic);
            }

        }

        /// <summary>
        /// Every server name gets an AdvertiserConverterBase built from the settings alone, since
        /// the switch has only a default branch.
        /// </summary>
        private AdvertiserConverterBase GetConverterClient()
        {
            switch (ParseSetting.ServerName)
            {
                default:
                    return new AdvertiserConverterBase(this.ParseSetting);
            }

        }

        /// <summary>
        /// Returns the index path sets for properties or advertisers from the settings; any other
        /// kind gives null.
        /// </summary>
        private List<ParseSettingPath> GetIndexPathsCollection(UrlListForEnum listFor)
        {
            switch (listFor)
            {
                case UrlListForEnum.Property:
                    return this.ParseSetting.Property.IndexPaths;
                case UrlListForEnum.Advertiser:
                    return this.ParseSetting.Advertiser.IndexPaths;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Every server gets a ClientDetailParser built from the current settings.
        /// </summary>
        private ClientDetailParser GetParserClient()
        {
            switch (ParseSetting.ServerName)
            {
                default:
                    return new ClientDetailParser(ParseSetting);
            }
        }

        /// <summary>
        /// One server name has its own property parser; all others use PropertyDetailParser.
        /// </summary>
        private PropertyDetailParser GetParserRealty()
        {
            switch (ParseSetting.ServerName)
            {
                case "sReality":
                    return new SrealityPropertyDetailParser(ParseSetting);
                default:
                    return new PropertyDetailParser(ParseSetting);
            }
        }

        /// <summary>
        /// After successfull end of parsing leave solution without nothing.
        /// </summary>
        /// <param name="savedAndShutDown">Information if
        /// solution had been saved and thread was off.
        /// </param>
        private void SaveAndShutDown(ref Boolean savedAndShutDown)
        {
            // Workers are stopped before the result is saved, so no worker changes the state after
            // the final figures are written.
            if (!savedAndShutDown)
            {
                Shutdown();
                SaveParsingResult();
                // Set only after both steps succeed, so if one of them throws, a later call tries
                // again.
                savedAndShutDown = true;
            }
        }

        /// <summary>
        /// Write into DB record about parsing results
        /// </summary>
        private void SaveParsingResult()
        {
            using (FacadeSecured secured = new FacadeSecured())
            {
                // A null URL leaves ActualDetailUrlId unchanged while the final counts and message
                // are written.
                UpdateServerResult(secured.Context, null);
                secured.Context.SaveChanges();
            }
        }

        private void SetParseSettingOnStart(WhatToRunEnum whatToRun)
        {
            // Records which job runs and marks the state Running, which CheckSendSignals sees
            // until a pause is set.
            ParseSetting.State.ActualProcess = whatToRun;
            ParseSetting.State.State = ParserStateEnum.Running;
            using (FacadeSecured sec = new
                FacadeSecured())
            {
                // The new ServerResult row is saved at once to get its database ID. Later calls to
                // UpdateServerResult and CleanSolution find the row through ParsingResultId.
                var ser = new ServerResult { SourceServerId = ParseSetting.SourceServerId, CreateDate = DateTime.Now };
                sec.Context.ServerResultSet.Add(ser);
                sec.Context.SaveChanges();
                ParseSetting.State.ParsingResultId = ser.ID;
            }

        }
    }
}
