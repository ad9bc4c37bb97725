using System;
using System.Collections.Generic;
using System.Threading;
using System.Web;
using System.Web.Caching;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.DataClasses;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.Enums;

namespace MeltaNor.JalnoZo.vDataScraper.WebPresentation.Source
{
    /// <summary>
    /// Rozšiřující třída pro hlavní DataScraper. Umožňuje asynchrónní/threds běh parseru.
    /// </summary>
    public class ManageDataScraper
    {
        /// <summary>
        /// Pole s mřížkou threds.
        /// </summary>
        private Thread[] threads;
        /// <summary>
        /// Threds zapnuty/vypnuty.
        /// </summary>
        private bool withThreads;

        /// <summary>
        /// stav parseru
        /// </summary>
        private ParserServerState pss;

        /// <summary>
        /// Místo pro lockování
        /// </summary>
        private readonly object _detailLocker = new object();
        /// <summary>
        /// Místo pro lockování
        /// </summary>
        private readonly object _indexLocker = new object();

        /// <summary>
        /// link na stránku výsledku parseru #1
        /// </summary>
        private Queue<string> indexQ = new Queue<string>();
        /// <summary>
        /// link na stránku detailů #2
        /// </summary>
        private Queue<string> detailQ = new Queue<string>();
        /// <summary>
        /// link na stránku výsledku parseru
        /// </summary>
        private List<string> indexResult = new List<string>();
        /// <summary>
        /// link na stránku detailů
        /// </summary>
        private List<string> detailResult = new List<string>();
        /// <summary>
        /// index v #2
        /// </summary>
        private int indexToIndexResult;
        /// <summary>
        /// link na stránku víceméně pro test
        /// </summary>
        private List<string> result = new List<string>();
        /// <summary>
        /// čas čekání v milisec. simulace zátěže
        /// </summary>
        private int waitTime = 500;
        /// <summary>
        /// simulace číslo cyklu pro jeden běh.
        /// </summary>
        private int cycles = 10;

        /// <summary>
        /// Konstruktor. Pokud chceme threds, tak withThreads =true;
        /// Vytvoří ParserServerState.
        /// </summary>
        /// <param name="withThreads"></param>
        public ManageDataScraper(bool withThreads = false)
        {
            this.withThreads = withThreads;
            pss = new ParserServerState();
        }

        /// <summary>
        /// Stará se o start stahování/parsování dat.
        /// Jedná se o TEST pro ověření funkčnosti parseru.
        ///  Obsluhuje asynchronní a synchronní vlákno = withThread.
        /// </summary>

        public void Process(HttpContext context = null)
        {
            pss.State = ParserStateEnum.Running;
            DateTime start = DateTime.Now;

            try
            {
                // Assigning the passed context lets the cache be reached when Process runs outside
                // the request; with no context the run is skipped.
                HttpContext.Current = context;
                if (HttpContext.Current == null) return;
                // In threaded mode, three workers fill the detail queue while this thread consumes
                // it up to the null sentinel. Otherwise all index pages come first, then each link
                // in turn. With the defaults there are 10 × 30 = 300 links, and an unthreaded run
                // takes about 10 × (500 + 500) ms plus 300 × (50 + 50) ms, roughly 40 s.
                if (withThreads)
                {
                    StartThreads();
                    ParseDetailPage();
                }
                else
                {
                    RetrieveIndexPage();
                    foreach (string s in indexResult)
                    {
                        RetrieveDetailPage(s);
                    }
                }

                pss.Message = string.Empty;
            }
            catch (ThreadAbortException t)
            {
                pss.Message = "Aborted " + t.Message;
            }
            catch (Exception e)
            {
                pss.Message = e.Message;
            }
            // Reached after success and after any caught exception; the early return for a missing
            // context skips it.
            Shutdown();
            DateTime end = DateTime.Now;
            pss.Message += "list: " + indexResult.Count + " / detailIndex: " + indexToIndexResult + " TimeSpan: " + (end - start).TotalSeconds;
            // Keyed by the current thread's Name; an unnamed thread has none, so nothing is
            // cached. Entries expire five minutes after the last write.
            WriteObjectToCache(System.Threading.Thread.CurrentThread.Name, pss, DateTime.Now.AddMinutes(5d));
        }

        /// <summary>
        /// Shutdown parseru/threadu.
        /// </summary>
        public void Shutdown()
        {
            // Abort raises ThreadAbortException in each worker, which the runtime rethrows past
            // their catch blocks. Join then waits for each to end.
            if (threads != null)
                foreach (var thread in threads)
                {
                    thread.Abort();
                    thread.Join();
                }
            pss.State = ParserStateEnum.Stopped;
        }

        private void WriteObjectToCache(string cacheId, object data, DateTime validUntil,
            CacheItemPriority priority = CacheItemPriority.Normal)
        {
            if (string.IsNullOrEmpty(cacheId) || HttpContext.Current == null) return;
            HttpContext.Current.Cache.Insert(cacheId, data, null, validUntil,
                System.Web.Caching.Cache.NoSlidingExpiration, priority, null);
        }

        /// <summary>
        /// V případě zadání příkazu STOP, thread se zastaví v místě detailu kde byl zadán příkaz STOP.
        /// V místě index thread dorazí až na konec svého prohledání. Pak se zastaví.
        /// </summary>
        private void CheckSendSignals()
        {
            // Called only in threaded mode, where threads is set. The recursive call handles
            // whichever state ends the pause; RunningFromPaused resumes the workers and returns to
            // Running.
            if (pss.State == ParserStateEnum.Paused)
            {
                foreach (var thread in threads)
                    if (thread.IsAlive) thread.Suspend();
                // nothing else resumes this thread: it waits for the state to change, then resumes the others
                while (pss.State == ParserStateEnum.Paused) Thread.Sleep(waitTime / 10);
                CheckSendSignals();
            }
            else if (pss.State == ParserStateEnum.RunningFromPaused)
            {
                foreach (var thread in threads)
                    if (thread.IsAlive) thread.Resume();
                pss.State = ParserStateEnum.Running;
            }
        }

        /// <summary>
        /// Metoda pro zjednodušení kódu.
        /// </summary>
        private void ParseDetailPage(string detail = "")
        {
            string url;
            try
            {
                if (withThreads)
                {
                    while (true)
                    {
                        lock (_detailLocker)
                        {
                            while (detailQ.Count == 0)
                            {
                                // Wait releases the lock while the queue is empty, and the loop
                                // rechecks after each wake.
                                Monitor.Wait(_detailLocker);
                            }

                            url = detailQ.Dequeue();
                        }
                        // A null from Done ends the loop.
                        if (url == null) break;
                        DoParseDetailPage();
                        CheckSendSignals();
                    }
                }
                else
                {
                    if (!String.IsNullOrEmpty(detail))
                        DoParseDetailPage();
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// doparsuje
        /// </summary>
        private void DoParseDetailPage()
        {
            Thread.Sleep(waitTime / 10);
            pss.Message = "list: " + indexResult.Count + " / detailIndex: " + indexToIndexResult;
            WriteObjectToCache(System.Threading.Thread.CurrentThread.Name, pss, DateTime.Now.AddMinutes(5d));
        }

        /// <summary>
        /// parsuje index
        /// </summary>
        /// <param name="data"></param>
        private void ParseIndexPage(string data = "")
        {
            string index;
            try
            {
                if (withThreads)
                {
                    while (true)
                    {
                        lock (_indexLocker)
                        {
                            while (indexQ.Count == 0)
                            {
                                Monitor.Wait(_indexLocker);
                            }

                            index = indexQ.Dequeue();
                        }
                        if (index == null) break;
                        DoParseIndexPage(index);
                    }
                }
                else
                {
                    if (!String.IsNullOrEmpty(data))
                        DoParseIndexPage(data);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Each index adds 30 links, e.g. index "3" gives "3-0" to "3-29". The list is locked
        /// because RetrieveDetailPage reads it from another thread.
        /// </summary>
        private void DoParseIndexPage(string data)
        {
            lock (indexResult)
                for (int i = 0; i < 30; i++)
                    indexResult.Add(data + "-" + i);

            Thread.Sleep(waitTime);
            pss.Message = "list: " + indexResult.Count + " / detailIndex: " + indexToIndexResult;
            WriteObjectToCache(System.Threading.Thread.CurrentThread.Name, pss, DateTime.Now.AddMinutes(5d));
        }

        /// <summary>
        /// získá obsah detailu z url. vlákno taky pomalu simuluje.
        /// Z logicky nelze simulaci dát dohromady s asynchronním (tedy s více vlákny) a protol mám metodu kterou volám v obou případech.
        /// </summary>
        /// <param name="url"></param>
        private void RetrieveDetailPage(string url = "")
        {
            try
            {
                if (withThreads)
                {
                    while (indexResult.Count == 0) Thread.Sleep(waitTime);

                    // the index thread may still add to the list after this one has caught up with it
                    while (threads[1].IsAlive || indexToIndexResult < indexResult.Count)
                    {
                        // If this thread has caught up while threads[1] is still adding, it waits
                        // 50 ms and checks again.
                        if (indexToIndexResult >= indexResult.Count)
                        {
                            Thread.Sleep(waitTime / 10);
                            continue;
                        }
                        lock (_detailLocker)
                        {
                            // The lock order is _detailLocker, then indexResult. DoParseIndexPage
                            // takes only indexResult, so the two cannot wait on each other.
                            lock (indexResult)
                                detailQ.Enqueue(indexResult[indexToIndexResult]);
                            Monitor.Pulse(_detailLocker);
                        }

                        // Written only by this thread; Process reads it for the final message.
                        indexToIndexResult++;
                        Thread.Sleep(waitTime / 10);
                    }
                    // Tells the consumer in Process that no more links follow.
                    Done(detailQ, _detailLocker);
                }
                else
                {
                    ParseDetailPage(url);
                    indexToIndexResult++;
                    Thread.Sleep(waitTime / 10);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The sentinel is enqueued under the lock and pulsed so a waiting consumer wakes. One null
        /// stops one consumer, matching the single consumer each queue has.
        /// </summary>
        private void Done(Queue<string> queue, object locker)
        {
            lock (locker)
            {
                queue.Enqueue(null);
                Monitor.Pulse(locker);
            }
        }

        /// <summary>
        /// trochu simulace cyklu, kdy se parsuje výsledek indexu. 
        /// zároveň naplní indexResult odkazy na detaily.
        /// </summary>
        private void RetrieveIndexPage()
        {
            try
            {
                // With the defaults this yields indexes "0" to "9", one per 500 ms, then the end
                // sentinel.
                for (int i = 0; i < cycles; i++)
                {
                    if (withThreads)
                        lock (_indexLocker)
                        {
                            indexQ.Enqueue(i.ToString());
                            Monitor.Pulse(_indexLocker);
                        }
                    else ParseIndexPage(i.ToString());
                    Thread.Sleep(waitTime);
                }
                Done(indexQ, _indexLocker);
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// obsluha threds.
        /// </summary>
        private void StartThreads()
        {
            //první vlákno obsluhuje RetrieveIndexPage, tj. parsuje výsledky hledání.
            //druhé vlákno obsluhuje ParseIndexPage = pomalu zpracovavá data z prvního vlákna
            //třetí vlákno obsluhuje RetrieveDetailPage = parsuje detaily.
            threads = new[]
            {
                new Thread(() => { RetrieveIndexPage(); }),
                new Thread(() => { ParseIndexPage(); }),
                new Thread(() => { RetrieveDetailPage(); })
            };

            // threads[1] must stay the ParseIndexPage worker, since RetrieveDetailPage checks its
            // IsAlive. The workers are unnamed, so their cache writes are skipped.
            foreach (var thread in threads)
                thread.Start();
        }
    }
}
