/*
 * Runs the base Manager's detail jobs as a two-stage pipeline. An index thread fills a URL queue,
 * a downloader thread turns each URL into a response stream on a stream queue, and the calling
 * thread parses streams from that queue. Every queue has its own lock object, used with
 * Monitor.Wait and Pulse. A null item marks the end of input: it is added to the URL queue when
 * listing ends, the downloader forwards it to the stream queue, and the parser stops on it.
 * Advertiser and realty work use separate queues and locks.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Validation;
using System.Threading;
using System.Web;
using MeltaNor.JalnoZo.vDataScraper.Business.Entities;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.DataClasses;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.Enums;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.Extensions;

namespace MeltaNor.JalnoZo.vDataScraper.DataScraper
{
    // stahovani: 1 vlakno
    // parse: 1 vlakno
    public class ManagerAsync : Manager
    {
        /// <summary>
        /// Each queue is read and written only while its matching lock object below is held.
        /// </summary>
        private Queue<QueueItemAsync> qAdvertiserDetailStreamQ;
        private Queue<QueueItemAsync> qAdvertiserDetailUrlQ;
        private Queue<QueueItemAsync> qRealtyDetailStreamQ;
        private Queue<QueueItemAsync> qRealtyDetailUrlQ;

        private readonly object lAdvertiserDetailLocker = new object();
        private readonly object lAdvertiserDetailUrlLocker = new object();
        private readonly object lRealtyDetailLocker = new object();
        private readonly object lRealtyDetailUrlLocker = new object();

        public ManagerAsync(ServerSetting serverSetting, HttpContext context = null)
            : base(serverSetting, context)
        {
            qAdvertiserDetailStreamQ = new Queue<QueueItemAsync>();
            qRealtyDetailStreamQ = new Queue<QueueItemAsync>();
            qAdvertiserDetailUrlQ = new Queue<QueueItemAsync>();
            qRealtyDetailUrlQ = new Queue<QueueItemAsync>();
        }

        /// <summary>
        /// Threads are added and started first; ParseAdvertiserDetail then blocks the calling
        /// thread until the end marker comes through both queues.
        /// </summary>
        protected override void GetAllClientDetails(int count = int.MaxValue)
        {
            MyThreads.Add(new Thread(() => CheckIfShouldBeResurrected(count, UrlListForEnum.Advertiser, GetMoreStuffEnum.None)) { Name = "index0" });
            MyThreads.Add(new Thread(GetAdvertiserDetailStream) { Name = "as0" });

            StartThreads();
            ParseAdvertiserDetail();
        }

        protected override void GetAllPropertyDetails(int count = int.MaxValue)
        {
            MyThreads.Add(new Thread(() => CheckIfShouldBeResurrected(count, UrlListForEnum.Property, GetMoreStuffEnum.None)) { Name = "index0" });
            MyThreads.Add(new Thread(GetRealtyDetailStream) { Name = "rs0" });

            StartThreads();
            ParseRealtyDetail();
        }

        /// <summary>
        /// Starts no index thread, so the downloader stops only when a null item reaches the
        /// advertiser URL queue, for example from an empty entry passed to
        /// SetPropOrAdverCollections.
        /// </summary>
        protected override void GetAllUncompleteAdvertisers()
        {
            GetAllUncompleteAdvertisersSource();

            MyThreads.Add(new Thread(GetAdvertiserDetailStream) { Name = "as0" });

            StartThreads();
            ParseAdvertiserDetail();
        }

        protected override void GettAllPropertyDetailsFromAdvertisers(int count = int.MaxValue)
        {
        }

        /// <summary>
        /// Wraps each URL with no stream yet. A single Pulse after the whole batch is enough
        /// because only one downloader waits on each queue. Unlike SetPropOrAdverCollections, this
        /// does not update IndexGainedUrls.
        /// </summary>
        protected override void IndexUrlResult(List<string> list, UrlListForEnum listFor, GetMoreStuffEnum moreStuff)
        {
            switch (listFor)
            {
                case UrlListForEnum.Property:
                    lock (lRealtyDetailUrlLocker)
                    {
                        list.ForEach(x => qRealtyDetailUrlQ.Enqueue(new QueueItemAsync(null, x, moreStuff)));
                        Monitor.Pulse(lRealtyDetailUrlLocker);
                    }
                    break;
                case UrlListForEnum.Advertiser:
                    lock (lAdvertiserDetailUrlLocker)
                    {
                        list.ForEach(x => qAdvertiserDetailUrlQ.Enqueue(new QueueItemAsync(null, x, moreStuff)));
                        Monitor.Pulse(lAdvertiserDetailUrlLocker);
                    }
                    break;
            }
        }

        protected override void SetPropOrAdverCollections(List<string> advertiserSession,
            List<string> propertySession, GetMoreStuffEnum moreStuff)
        {
            if (propertySession != null && propertySession.Count > 0)
            {
                lock (lRealtyDetailUrlLocker)
                {
                    // A null or empty entry becomes a null item, which the downloader treats as
                    // end of input, so URLs queued after it are not downloaded.
                    propertySession.ForEach(x => qRealtyDetailUrlQ.Enqueue(!string.IsNullOrEmpty(x) ? new QueueItemAsync(null, x, moreStuff) : null));
                    Monitor.Pulse(lRealtyDetailUrlLocker);
                }
                // Locks the shared State object so counter updates from different threads don't
                // interleave; the count includes empty entries.
                lock (ParseSetting.State)
                {
                    ParseSetting.State.IndexGainedUrls += propertySession.Count;
                }
            }

            if (advertiserSession != null && advertiserSession.Count > 0)
            {
                lock (lAdvertiserDetailUrlLocker)
                {
                    advertiserSession.ForEach(x => qAdvertiserDetailUrlQ.Enqueue(!string.IsNullOrEmpty(x) ? new QueueItemAsync(null, x, moreStuff) : null));
                    Monitor.Pulse(lAdvertiserDetailUrlLocker);
                }
                lock (ParseSetting.State)
                {
                    ParseSetting.State.IndexGainedUrls += advertiserSession.Count;
                }
            }
        }

        /// <summary>
        /// Runs on the index thread. GetUrlList is called only when CheckActualSession returns
        /// false, and the end marker is then queued in both cases, so the downloader can finish
        /// even when no URLs were found.
        /// </summary>
        private void CheckIfShouldBeResurrected(int count, UrlListForEnum listFor, GetMoreStuffEnum moreStuff)
        {
            if (!CheckActualSession(count, listFor, moreStuff))
            {
                GetUrlList(count, listFor, moreStuff, 0, 0, "");
            }
            switch (listFor)
            {
                case UrlListForEnum.Property:
                    Done(qRealtyDetailUrlQ, lRealtyDetailUrlLocker);
                    break;
                case UrlListForEnum.Advertiser:
                    Done(qAdvertiserDetailUrlQ, lAdvertiserDetailUrlLocker);
                    break;
            }
        }

        /// <summary>
        /// Queues the null end marker and wakes the waiting consumer.
        /// </summary>
        private void Done(Queue<QueueItemAsync> que, object locker)
        {
            lock (locker)
            {
                que.Enqueue(null);
                Monitor.Pulse(locker);
            }
        }

        private void GetAdvertiserDetailStream()
        {
            while (true)
            {
                QueueItemAsync pom = null;
                try
                {
                    lock (lAdvertiserDetailUrlLocker)
                    {
                        // Waits in a loop, not with a single check, so the thread only dequeues
                        // once an item is really there after Wait returns.
                        while (qAdvertiserDetailUrlQ.Count == 0)
                        {
                            Monitor.Wait(lAdvertiserDetailUrlLocker);
                        }
                        pom = qAdvertiserDetailUrlQ.Dequeue();
                    }
                    if (pom == null)
                    {
                        break;
                    }
                    // A null stream is skipped, so that URL never reaches the parser; the loop
                    // moves on to the next one.
                    var advertiserStream = GetStream(pom.Url, false);
                    if (advertiserStream != null)
                    {
                        lock (lAdvertiserDetailLocker)
                        {
                            qAdvertiserDetailStreamQ.Enqueue(new QueueItemAsync(advertiserStream, pom.Url, pom.MoreStuff));
                            Monitor.Pulse(lAdvertiserDetailLocker);
                        }
                    }
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    LogError("GetAdvertiserDetailStreamAsync", ex, pom != null ? pom.Url : string.Empty);
                }
            }
            // Passes the end marker on to the stream queue, so the parser loop stops after the
            // last downloaded stream.
            Done(qAdvertiserDetailStreamQ, lAdvertiserDetailLocker);
        }

        /// <summary>
        /// Realty counterpart of GetAdvertiserDetailStream, using the realty queues and locks.
        /// </summary>
        private void GetRealtyDetailStream()
        {
            while (true)
            {
                QueueItemAsync pom = null;
                try
                {
                    lock (lRealtyDetailUrlLocker)
                    {
                        while (qRealtyDetailUrlQ.Count == 0)
                        {
                            Monitor.Wait(lRealtyDetailUrlLocker);
                        }
                        pom = qRealtyDetailUrlQ.Dequeue();
                    }

                    if (pom == null)
                    {
                        break;
                    }

                    var realtyStream = GetStream(pom.Url, false);
                    if (realtyStream != null)
                    {
                        lock (lRealtyDetailLocker)
                        {
                            qRealtyDetailStreamQ.Enqueue(new QueueItemAsync(realtyStream, pom.Url, pom.MoreStuff));
                            Monitor.Pulse(lRealtyDetailLocker);
                        }
                    }
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    LogError("GetRealtyDetailStreamAsync", ex, pom != null ? pom.Url : string.Empty);
                }
            }
            Done(qRealtyDetailStreamQ, lRealtyDetailLocker);
        }

        private void ManageThreads()
        {
            // Does anything only when the current thread's name equals ParseSetting.ServerName.
            // The worker threads are named index0, as0 and rs0, so in practice this depends on the
            // name of the thread running the parse loop.
            if (Thread.CurrentThread.Name == ParseSetting.ServerName)
            {
                SendUpMessage();

                // On the thread named "sReality", once more than 900 seconds have passed since
                // runningTimeToMakePause, the state is set to RunningFromPaused, CheckSendSignals
                // is passed 300, and the timer restarts; otherwise CheckSendSignals runs with its
                // default.
                if (((DateTime.Now - runningTimeToMakePause).TotalSeconds > 15 * 60) && Thread.CurrentThread.Name == "sReality")
                {
                    ParseSetting.State.State = ParserStateEnum.RunningFromPaused;
                    CheckSendSignals(5 * 60);

                    runningTimeToMakePause = DateTime.Now;
                }
                else
                {
                    CheckSendSignals();
                }
            }
        }

        /// <summary>
        /// Runs on the calling thread. ManageThreads is called before waiting and again before each
        /// parse. Validation errors are logged with their validation details instead of the
        /// exception; either way, the loop goes on with the next stream.
        /// </summary>
        private void ParseAdvertiserDetail()
        {
            while (true)
            {
                QueueItemAsync pom = null;
                try
                {
                    ManageThreads();
                    lock (lAdvertiserDetailLocker)
                    {
                        while (qAdvertiserDetailStreamQ.Count == 0)
                        {
                            Monitor.Wait(lAdvertiserDetailLocker);
                        }
                        pom = qAdvertiserDetailStreamQ.Dequeue();
                    }
                    if (pom == null)
                    {
                        break;
                    }
                    ManageThreads();
                    ManageAdvertiserDetail(pom.Stream, pom.Url, pom.MoreStuff);
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (DbEntityValidationException e)
                {
                    LogError("ParseAdvertiserDetailAsyncDB", null, pom != null ? pom.Url : string.Empty, GetDBEntityValidationProblem(e));
                }
                catch (Exception e)
                {
                    LogError("ParseAdvertiserDetailAsync", e, pom != null ? pom.Url : string.Empty);
                }
            }
        }

        /// <summary>
        /// Realty counterpart of ParseAdvertiserDetail; the queued MoreStuff value is not passed to
        /// ManagePropertyDetail.
        /// </summary>
        private void ParseRealtyDetail()
        {
            while (true)
            {
                QueueItemAsync pom = null;
                try
                {
                    ManageThreads();
                    lock (lRealtyDetailLocker)
                    {
                        while (qRealtyDetailStreamQ.Count == 0)
                        {
                            Monitor.Wait(lRealtyDetailLocker);
                        }
                        pom = qRealtyDetailStreamQ.Dequeue();
                    }

                    if (pom == null)
                    {
                        break;
                    }

                    ManageThreads();
                    ManagePropertyDetail(pom.Stream, pom.Url);
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (DbEntityValidationException e)
                {
                    LogError("ParseRealtyDetailAsyncDB", null, pom != null ? pom.Url : string.Empty, GetDBEntityValidationProblem(e));
                }
                catch (Exception e)
                {
                    LogError("ParseRealtyDetailAsync", e, pom != null ? pom.Url : string.Empty);
                }
            }
        }

        private void StartThreads()
        {
            foreach (var thread in MyThreads)
            {
                // Each worker gets the calling thread's priority before it starts, so downloading
                // and parsing run at the same priority.
                thread.Priority = Thread.CurrentThread.Priority;
                thread.Start();
            }
        }
    }
}
