using System;
using System.Net;
using System.Text;
using System.Threading;

namespace vDataScraper.Tests
{
    /// <summary>
    /// The stand-in portal (127.0.0.1:8090) served again on 127.0.0.1:8091 with a delay before each page, so that a
    /// scrape started from the control panel runs long enough to be watched, paused, resumed and stopped.
    /// </summary>
    public sealed class SlowPortal : IDisposable
    {
        public const string Url = "http://127.0.0.1:8091";
        private readonly HttpListener listener = new HttpListener();
        private int requests;

        /// <summary>How many pages have been requested so far.</summary>
        public int Requests
        {
            get { return requests; }
        }

        public SlowPortal(int delayMilliseconds)
        {
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            // A background thread, so a listener left open does not keep the test process alive.
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        // Closing the listener ends this wait with an HttpListenerException, which
                        // stops the loop.
                        context = listener.GetContext();
                    }
                    catch (HttpListenerException)
                    {
                        return;
                    }
                    // Counted on accept, before the delay, so Requests includes pages still
                    // waiting or later failing.
                    Interlocked.Increment(ref requests);
                    // Each request is served on the thread pool, so delays overlap instead of
                    // queueing behind one another.
                    ThreadPool.QueueUserWorkItem(_ => Serve(context, delayMilliseconds));
                }
            }) { IsBackground = true }.Start();
        }

        private static void Serve(HttpListenerContext context, int delayMilliseconds)
        {
            Thread.Sleep(delayMilliseconds);
            try
            {
                using (var client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    // Links inside the page are rewritten to port 8091, so the scraper keeps
                    // following them through the slow portal.
                    var page = Encoding.UTF8.GetBytes(client.DownloadString("http://127.0.0.1:8090" + context.Request.RawUrl).Replace("127.0.0.1:8090", "127.0.0.1:8091"));
                    context.Response.OutputStream.Write(page, 0, page.Length);
                }
                context.Response.Close();
            }
            catch (Exception)
            {
                // a missing page, or the scraper or this listener gone meanwhile: the request just fails
                context.Response.Abort();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
