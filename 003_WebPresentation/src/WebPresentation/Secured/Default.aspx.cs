/*
 * Runs a page that lists scraper server settings, starts one low-priority background thread per
 * setting name and controls those threads from button clicks. The live threads are kept in the
 * application cache under one key, so every request sees the same list. A ParserServerState stored
 * under each thread's name carries the pause and resume signal and the current process. Click
 * handlers run before Page_PreRender, which saves each row's dropdown choice, rebinds the list and
 * lets LvFilters_ItemDataBound restore each row's choice. Filters loads the settings and the
 * latest results together, so GetActualResults works only after Filters has been read.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using MeltaNor.JalnoZo.vDataScraper.Business;
using MeltaNor.JalnoZo.vDataScraper.Business.Entities;
using MeltaNor.JalnoZo.vDataScraper.DataScraper;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.DataClasses;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.Enums;

namespace MeltaNor.JalnoZo.vDataScraper.WebPresentation.Secured
{
    public partial class _Default : Page
    {
        #region PrivateProperty

        /// <summary>
        /// Row name to dropdown value, filled by SaveActualListSetting before the rebind and read
        /// back by LvFilters_ItemDataBound.
        /// </summary>
        private List<KeyValuePair<String, Int32>> actualDdlSelectionInList;
        /// <summary>
        /// Filled only as a side effect of the Filters getter, together with filters.
        /// </summary>
        private List<ServerResult> actualServerResults;
        private List<ServerSetting> filters;
        private String myThreadsCacheName = "myThreads";
        private List<Thread> threadList;

        #endregion PrivateProperty

        #region PublicProperty

        /// <summary>
        /// Loaded once per page instance, on first access, through a single facade that also
        /// fetches the latest results.
        /// </summary>
        public List<ServerSetting> Filters
        {
            get
            {
                if (filters == null)
                {
                    using (FacadeSecured f = new FacadeSecured())
                    {
                        filters = f.GetFilters(-1);
                        actualServerResults = f.GetLastResults();
                    }
                }
                return filters;
            }
        }

        public List<Thread> ThreadList
        {
            get
            {
                // Re-read from the cache on every get, so a value passed to the setter is replaced
                // by the cached list on the next read.
                this.threadList = ObjectFromCache<List<Thread>>(this.myThreadsCacheName);
                if (this.threadList == null)
                {
                    this.threadList = new List<Thread>();
                }
                return this.threadList;
            }
            set
            {
                this.threadList = value;
            }
        }

        #endregion PublicProperty

        /// <summary>
        /// Returns five table cells for the setting's server, or five empty cells, so the row
        /// always has the same number of columns. For example, InsertedCount 3 and UpdatedCount 4
        /// give a second cell of 7.
        /// </summary>
        public String GetActualResults(Int64 id)
        {
            // Reading Filters here also guarantees that actualServerResults has been loaded.
            ServerSetting serverSetting = Filters.Where(x => x.ID == id).FirstOrDefault();

            if (serverSetting != null)
            {
                ServerResult result = actualServerResults.Where(x => x.SourceServerId == serverSetting.SourceServerId).FirstOrDefault();
                // A result whose ActualDetailUrlId has no value is shown as empty cells.
                if (result != null && result.ActualDetailUrlId.HasValue == true)
                {
                    return "<td class=\"itemValue\">" + result.AllDetailUrlCount +
                        "</td><td class=\"itemValue\">" +
                        (result.InsertedCount + result.UpdatedCount)
                        + "</td><td class=\"itemValue\">"
                        + result.InsertedCount
                        + "</td><td class=\"itemValue\">"
                        + result.UpdatedCount
                        + "</td><td class=\"itemValue\">"
                        + result.ErrorsCount
                        + "</td>";
                }
            }
            return "<td></td><td></td><td></td><td></td><td></td>";
        }

        /// <summary>
        /// Builds a JavaScript array literal with a header row and then one row per day, from
        /// results created since midnight sixty days ago.
        /// </summary>
        public String GetDataForLineChart()
        {
            using (FacadeSecured f = new FacadeSecured())
            {
                DateTime date = DateTime.Now.AddDays(-60);
                var q = f.Context.ServerResultSet.Where(x => x.CreateDate > DbFunctions.TruncateTime(date));

                StringBuilder result = new StringBuilder();
                result.AppendFormat("[['x', 'Nemovitostí', 'Čas', 'Upraveno', 'Vloženo', 'Chyb'],");
                // Groups by the short date string, so the day key follows the server's culture.
                foreach (var item in q.AsEnumerable().GroupBy(x => x.CreateDate.GetValueOrDefault().ToShortDateString()))
                {
                    var selected = item.ToList();
                    int num = 0;
                    // For each server, sums RealtyCount over the day and divides it by that
                    // server's number of results, using integer division. It then adds up these
                    // per-server values. For example, server 1 with 10 and 21 gives 31/2 = 15, and
                    // server 2 with 7 gives 7, so num is 22.
                    selected.GroupBy(x => x.SourceServerId).ToList().ForEach(x => num += (x.Sum(b => b.RealtyCount) / (x.ToList().Count)).GetValueOrDefault());
                    result.AppendFormat("[ '{0}', {1}, {2}, {3}, {4}, {5}],", item.Key, num, selected.Sum(x => x.ParsingTime)
                        , selected.Sum(x => x.UpdatedCount), selected.Sum(x => x.InsertedCount), selected.Sum(x => x.ErrorsCount));
                }
                // Drops the trailing comma of the last row, or of the header when no rows exist,
                // and closes the outer array.
                result = result.Remove(result.Length - 1, 1).Append("]");
                return result.ToString();
            }
        }

        /// <summary>
        /// Builds an HTML status report with one line per cached thread. Each line holds the thread
        /// name, whether it is alive, its thread state and its cached parser state, or "0" when no
        /// state is cached.
        /// </summary>
        public String GetGlobalOutcome()
        {
            StringBuilder sb = new StringBuilder();
            String name = String.Empty;
            ParserServerState pss = null;
            if (ThreadList != null && ThreadList.Count > 0)
            {
                sb.AppendFormat("threads {1}{0}", "<br />", ThreadList.Count.ToString());

                foreach (Thread thread in ThreadList)
                {
                    name = thread.Name;
                    pss = ObjectFromCache<ParserServerState>(name);
                    // Placeholder {0} is the line break and {1} to {4} are name, state text,
                    // IsAlive and ThreadState, in format-index order.
                    sb.AppendFormat("name: {1}, is thread alive: {3}, thread state: {4}, {2} {0}", "<br />", name
                        , pss == null ? "0" : "actualMethod: "
                            + pss.ActualProcess.ToString()
                            + ", sendSignal: "
                            + pss.State.ToString()
                            + pss.ToHtmlString()
                            + " "
                            + pss.Message, thread.IsAlive.ToString(), thread.ThreadState.ToString());
                }
            }
            else
            {
                sb.AppendFormat("threads {1}{0}", "<br />", "0");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Compares ThreadState by equality. Running or WaitSleepJoin gives Running, Suspended or
        /// SuspendRequested gives Paused, and anything else, including a dead or unknown thread,
        /// gives Stopped.
        /// </summary>
        public ParserStateEnum GetServerState(String name)
        {
            ParserStateEnum parserState = ParserStateEnum.Stopped;
            if (String.IsNullOrEmpty(name) == false)
            {
                Thread t = GetThread(name);
                if (t != null && t.IsAlive == true)
                {
                    if (t.ThreadState == System.Threading.ThreadState.Running || t.ThreadState == System.Threading.ThreadState.WaitSleepJoin)
                    {
                        return ParserStateEnum.Running;
                    }
                }
                if (t != null && t.IsAlive == true)
                {
                    if (t.ThreadState == System.Threading.ThreadState.Suspended || t.ThreadState == System.Threading.ThreadState.SuspendRequested)
                    {
                        parserState = ParserStateEnum.Paused;
                    }
                }
            }
            return parserState;
        }

        /// <summary>
        /// Left empty, because the postback alone reaches Page_PreRender, which rebinds the list.
        /// </summary>
        protected void BtnRefresh_Click(object sender, EventArgs e)
        {
        }

        protected void LbPauseAll_Click(object sender, EventArgs e)
        {
            // Copies the names first so the cached list isn't enumerated while it changes.
            List<String> threads = ThreadList.Select(x => x.Name).ToList();
            threads.ForEach(x => this.Pause(x));
        }

        protected void LbPause_Click(object sender, EventArgs e)
        {
            Button lb = sender as Button;
            if (lb != null)
            {
                Pause(lb.CommandArgument);
            }
        }

        protected void LbPlayAll_Click(object sender, EventArgs e)
        {
            LinkButton lb = sender as LinkButton;
            DropDownList ddl = lb.FindControl("ddlOperationMain") as DropDownList;

            foreach (ServerSetting item in Filters)
            {
                // Every setting is started with the same operation, read from the main dropdown as
                // a number.
                Play(item.Name, (WhatToRunEnum)(Int32.Parse(ddl.SelectedValue)));
            }
        }

        protected void LbPlay_Click(object sender, EventArgs e)
        {
            Button lb = sender as Button;
            if (lb != null)
            {
                // The row's own dropdown sits in the same container as the button. Enum.Parse
                // accepts its value as a name or a number.
                DropDownList ddl = lb.Parent.FindControl("ddlOperation") as DropDownList;
                WhatToRunEnum whatToRun = (WhatToRunEnum)Enum.Parse(typeof(WhatToRunEnum), ddl.SelectedValue);
                Play(lb.CommandArgument, whatToRun);
            }
        }

        protected void LbStopAll_Click(object sender, EventArgs e)
        {
            // Copies the names first, because Stop removes threads from the cached list while the
            // loop runs.
            List<String> threads = ThreadList.Select(x => x.Name).ToList();
            threads.ForEach(x => this.Stop(x));
        }

        protected void LbStop_Click(object sender, EventArgs e)
        {
            Button lb = sender as Button;
            if (lb != null)
            {
                Stop(lb.CommandArgument);
            }
        }

        protected void LvFilters_ItemDataBound(object sender, ListViewItemEventArgs e)
        {
            ListViewDataItem item = (ListViewDataItem)(e.Item);

            // Acts only when selections were saved this request, which means the list already had
            // rows before the rebind.
            if (item.ItemType == ListViewItemType.DataItem && actualDdlSelectionInList != null && actualDdlSelectionInList.Count > 0)
            {
                String actualSelection = String.Empty;
                ParserServerState parserState = null;
                ServerSetting setting = item.DataItem as ServerSetting;
                // The process in a cached parser state takes precedence over the value the user
                // had selected.
                parserState = ObjectFromCache<ParserServerState>(setting.Name);
                if (parserState != null)
                {
                    Int32 process = (Int32)parserState.ActualProcess;
                    actualSelection = process.ToString();
                }
                else
                {
                    KeyValuePair<String, Int32> actual = actualDdlSelectionInList.Where(x => x.Key == setting.Name).FirstOrDefault();
                    // A missing name yields a default pair with a null Key, which leaves the
                    // dropdown unchanged.
                    if (String.IsNullOrEmpty(actual.Key) == false)
                    {
                        actualSelection = actual.Value.ToString();
                    }
                }
                if (String.IsNullOrEmpty(actualSelection) == false)
                {
                    DropDownList ddlActual = (item.FindControl("ddlOperation") as DropDownList);
                    ddlActual.SelectedValue = actualSelection;
                }
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The order matters here. Selections must be read from the old rows before DataBind
        /// replaces them.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            this.SaveActualListSetting();
            this.lvFilters.DataSource = Filters.OrderBy(x => x.SourceServerId);
            this.lvFilters.DataBind();
            upFiltersList.Update();
        }

        /// <summary>
        /// Returns a thread only when it is alive, so callers treat dead entries as missing.
        /// </summary>
        private Thread GetThread(String name)
        {
            Thread t = ThreadList.Where(x => x.Name == name).FirstOrDefault();
            if (t != null && t.IsAlive == true)
            {
                return t;
            }
            return null;
        }

        private Boolean IsServerRunning(String name)
        {
            Thread t = ThreadList.Where(x => x.Name == name).FirstOrDefault();
            if (t != null && t.IsAlive == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reloads the list from the cache, changes it, then stores it again with no absolute
        /// expiry.
        /// </summary>
        private void ManageValueToThreadList(Thread value, Boolean remove = false)
        {
            this.threadList = ObjectFromCache<List<Thread>>(myThreadsCacheName);
            if (this.threadList == null)
            {
                this.threadList = new List<Thread>();
            }
            if (remove == true)
            {
                this.threadList.Remove(value);
            }
            else
            {
                this.threadList.Add(value);
            }
            WriteObjectToCache(this.myThreadsCacheName, this.threadList, System.Web.Caching.Cache.NoAbsoluteExpiration);
        }

        /// <summary>
        /// A missing key gives default(T), which callers check against null.
        /// </summary>
        private T ObjectFromCache<T>(String name)
        {
            T val = (T)(System.Web.HttpContext.Current.Cache.Get(name));
            if (val == null)
            {
                val = default(T);
            }
            return val;
        }

        /// <summary>
        /// Sends no call to the thread itself. It only sets the cached state, rewritten with a
        /// five-minute expiry, and does nothing when no state is cached.
        /// </summary>
        private void Pause(String name)
        {
            ParserServerState pss = ObjectFromCache<ParserServerState>(name);
            if (pss != null)
            {
                pss.State = ParserStateEnum.Paused;
                WriteObjectToCache(name, pss, DateTime.Now.AddMinutes(5));
            }
        }

        private void Play(String name, WhatToRunEnum whatToRun)
        {
            // A name with no live thread starts a new run. A name with a live thread is resumed
            // instead.
            if (String.IsNullOrEmpty(name) == false && IsServerRunning(name) == false)
            {
                // Captured on the request thread, because HttpContext.Current is not available
                // inside the new thread.
                HttpContext context = System.Web.HttpContext.Current;
                ServerSetting filter = Filters.Where(x => x.Name == name).FirstOrDefault();
                // a run that has ended on its own leaves its thread in the list
                ThreadList.Where(x => x.Name == name).ToList().ForEach(x => ManageValueToThreadList(x, true));
                if (ThreadList.Where(x => x.Name == name).ToList().Count == 0)
                {
                    Int32 count = 0;
                    // Falls back to 0 when the hidden field doesn't parse.
                    Int32.TryParse(hfMaxParsedUrl.Value, out count);
                    Thread t = new Thread(() => this.RunProcess(filter, context, whatToRun, count)) { Name = name };
                    t.Priority = ThreadPriority.Lowest;
                    t.Start();
                    // Registered only after Start, so the cached list never holds an unstarted
                    // thread.
                    ManageValueToThreadList(t);
                }
            }
            else if (String.IsNullOrEmpty(name) == false && IsServerRunning(name) == true)
            {
                Thread t = GetThread(name);

                // A thread in the Running state is left alone. Others are resumed only when their
                // parser state is cached.
                if (t != null && t.IsAlive == true && t.ThreadState != ThreadState.Running)
                {
                    ParserServerState pss = ObjectFromCache<ParserServerState>(name);
                    if (pss != null)
                    {
                        // The state is written before waking the thread, so it sees
                        // RunningFromPaused when it continues.
                        pss.State = ParserStateEnum.RunningFromPaused;
                        WriteObjectToCache(name, pss, DateTime.Now.AddMinutes(5));
                        if (t.ThreadState == ThreadState.WaitSleepJoin)
                        {
                            t.Interrupt();
                        }
                        else
                        {
                            t.Resume();
                        }
                    }
                }
            }
        }

        private void RunProcess(ServerSetting setting, HttpContext context, WhatToRunEnum whatToRun, Int32 count)
        {
            ManagerAsync m = new ManagerAsync(setting, context);
            m.DoAction(whatToRun, count);
        }

        /// <summary>
        /// Reads the name label and dropdown value of each current row. Int32.Parse throws if a
        /// dropdown value isn't numeric.
        /// </summary>
        private void SaveActualListSetting()
        {
            actualDdlSelectionInList = new List<KeyValuePair<String, Int32>>();
            foreach (ListViewDataItem item in lvFilters.Items)
            {
                Label lName = (item.FindControl("lName") as Label);
                DropDownList ddlActual = (item.FindControl("ddlOperation") as DropDownList);
                actualDdlSelectionInList.Add(new KeyValuePair<String, Int32>(lName.Text, Int32.Parse(ddlActual.SelectedValue)));
            }
        }

        private void Stop(String name)
        {
            // GetThread returns null for a dead thread, but StopExecutingOfServer below still
            // removes dead entries by name.
            Thread t = GetThread(name);

            // the abort wakes a waiting thread itself: an Interrupt sent before it can cost the abort on Mono
            if (t != null && t.IsAlive == true && t.ThreadState != ThreadState.Running && t.ThreadState != ThreadState.WaitSleepJoin)
            {
                // Resumes a thread that is neither running nor waiting, so the Abort below isn't
                // issued against a suspended thread.
                t.Resume();
            }
            this.StopExecutingOfServer(name);
        }

        /// <summary>
        /// An empty name stops every listed thread.
        /// </summary>
        private void StopExecutingOfServer(String name = "")
        {
            List<String> names = new List<string>();

            if (String.IsNullOrEmpty(name) == false)
            {
                names = ThreadList.Where(x => x.Name == name).Select(x => x.Name).ToList();
            }
            else
            {
                names = ThreadList.Select(x => x.Name).ToList();
            }

            foreach (String thread in names)
            {
                Thread t = ThreadList.Where(x => x.Name == thread).FirstOrDefault();
                if (t != null && t.IsAlive == true)
                {
                    t.Abort();
                    // Join blocks this request until the aborted thread has ended, and only then
                    // is it removed from the cached list.
                    t.Join();
                    ManageValueToThreadList(t, true);
                }
                else if (t != null)
                {
                    ManageValueToThreadList(t, true);
                }
            }
        }

        /// <summary>
        /// Insert replaces any entry under the same key, using absolute expiry only. An empty key
        /// is ignored.
        /// </summary>
        private void WriteObjectToCache(String cacheId, Object data, DateTime validUntil, System.Web.Caching.CacheItemPriority priority = System.Web.Caching.CacheItemPriority.Normal)
        {
            if (String.IsNullOrEmpty(cacheId) == false)
            {
                this.Context.Cache.Insert(cacheId, data, null,
                     validUntil, System.Web.Caching.Cache.NoSlidingExpiration, priority, null);
            }
        }
    }
}
