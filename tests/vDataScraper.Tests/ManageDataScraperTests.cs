/*
 * Runs two ManageDataScraper checks inside a separate AppDomain, one built with true and one with
 * false. Each runs on a thread named after the cache key that holds its ParserServerState. Results
 * cross back as AppDomain data: whether both threads finished, their final states and their
 * messages.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.DataClasses;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.Enums;
using MeltaNor.JalnoZo.vDataScraper.WebPresentation.Source;
using Xunit;

namespace vDataScraper.Tests
{
    public class ManageDataScraperTests
    {
        [Fact]
        public void ParserCheckWritesItsStateUnderTheThreadNameWithAndWithoutThreads()
        {
            // Mono's HttpRuntime.Cache needs what an ASP.NET host sets up, which would also switch this domain's
            // configuration to the web one: the check runs in a domain of its own.
            var domain = AppDomain.CreateDomain("web", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // Gives the new domain an application path and the virtual root "/".
                domain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
                domain.SetData(".appVPath", "/");
                // DoCallBack runs the static RunChecks inside the new domain. It writes its
                // results with SetData on that domain, which the GetData calls below read.
                domain.DoCallBack(RunChecks);
                Assert.True((bool)domain.GetData("finished"));
                Assert.Equal("Stopped,Stopped", domain.GetData("states"));
                Assert.Matches(@"^list: \d+ / detailIndex: \d+ TimeSpan: ", (string)domain.GetData("check-True"));
                Assert.StartsWith("list: 300 / detailIndex: 300 TimeSpan: ", (string)domain.GetData("check-False"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static void RunChecks()
        {
            var context = new HttpContext(new HttpRequest(string.Empty, "http://localhost/", string.Empty), new HttpResponse(TextWriter.Null));
            var names = new[] { "check-False", "check-True" };
            // A name ending in "True" selects the threaded check.
            var runs = names.Select(name => new Thread(() => new ManageDataScraper(name.EndsWith("True")).Process(context)) { Name = name }).ToList();
            runs.ForEach(x => x.Start());
            // the threaded check is paused once it has written its state, then resumed
            ParserServerState state = null;
            for (int i = 0; i < 100 && (state = (ParserServerState)context.Cache["check-True"]) == null; i++)
            {
                Thread.Sleep(100);
            }
            // Flips the shared state to Paused for a second, then to RunningFromPaused.
            state.State = ParserStateEnum.Paused;
            Thread.Sleep(1000);
            state.State = ParserStateEnum.RunningFromPaused;
            // Each thread gets up to 60 seconds to end, and All stops at the first that does not.
            AppDomain.CurrentDomain.SetData("finished", runs.All(x => x.Join(60000)));
            var states = names.Select(name => (ParserServerState)context.Cache[name]).ToList();
            AppDomain.CurrentDomain.SetData("states", string.Join(",", states.Select(x => x.State)));
            names.ToList().ForEach(name => AppDomain.CurrentDomain.SetData(name, ((ParserServerState)context.Cache[name]).Message));
        }
    }
}
