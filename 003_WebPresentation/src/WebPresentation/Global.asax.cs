/*
 * Hooks the application lifecycle. Startup registers bundles, OpenAuth and routes. Shutdown writes
 * a System-category record through FacadeSecured. An unhandled request error is unwrapped to its
 * base exception, flattened by LogError into one text value and stored as an App-category record
 * before the error is cleared. Each write opens its own FacadeSecured and saves at once, so a
 * record does not depend on any other unit of work.
 */
using System;
using System.Web;
using System.Web.Optimization;
using System.Web.Routing;
using MeltaNor.JalnoZo.vDataScraper.Business;

namespace MeltaNor.JalnoZo.vDataScraper.WebPresentation {
    public class Global : HttpApplication {
        void Application_Start(object sender, EventArgs e) {
            // Code that runs on application startup
            BundleConfig.RegisterBundles(BundleTable.Bundles);
            AuthConfig.RegisterOpenAuth();
            RouteConfig.RegisterRoutes(RouteTable.Routes);
        }

        void Application_End(object sender, EventArgs e) {
            //  Code that runs on application shutdown
            using (FacadeSecured df = new FacadeSecured()) {
                // The shutdown record is marked as System and has SourceServerId 0, which sets it
                // apart from the App records that LogError writes.
                df.Context.ErrorsSet.Add(new Business.Entities.Errors { Category = (int)Business.Enums.ErrorTypeEnum.System, CreateDate = DateTime.Now, SourceServerId = 0, SourceUrl = "Global.asax", Value = "Bylo vyvoláno Application_End." });
                df.Context.SaveChanges();
            }
        }

        void Application_Error(object sender, EventArgs e) {
            // Code that runs when an unhandled error occurs
            HttpContext ctx = HttpContext.Current;
            // GetBaseException walks down to the root-cause exception, so the stored message and
            // stack trace describe where the failure began rather than a wrapping HttpException.
            Exception exception = Context.Server.GetLastError().GetBaseException();

            LogError("Global.asax", exception, "Global.asax");

            // Clearing the error stops ASP.NET's default error handling from running for this
            // request once the record is saved.
            ctx.Server.ClearError();
        }

        protected void LogError(string category, Exception ex, string url, string message = "") {
            using (FacadeSecured df = new FacadeSecured()) {
                // The parts join in a fixed order: category, then "; " with the message, source,
                // target and stack trace, then the inner exception only if its message is
                // non-empty, then "; " and the message. For example, category "X" with a null ex
                // and empty message gives just "X".
                string errorValue = string.Format("{0}{1}{2}{3}",
                    category,
                    ex != null ? "; " + ex.Message + " Source:(" + ex.Source + ") Target:(" + ex.TargetSite + ")---------StackTrace>" + ex.StackTrace + "<---------/StackTrace" : string.Empty,
                    ex != null && ex.InnerException != null && !string.IsNullOrEmpty(ex.InnerException.Message) ? ";- " + ex.InnerException.Message + " Source:(" + ex.InnerException.Source + ") Target:(" + ex.InnerException.TargetSite + ")---------StackTrace>" + ex.InnerException.StackTrace + "<---------/StackTrace" : string.Empty,
                    !string.IsNullOrEmpty(message) ? "; " + message : string.Empty
                );

                df.Context.ErrorsSet.Add(new Business.Entities.Errors {
                    Category = (int)Business.Enums.ErrorTypeEnum.App,
                    CreateDate = DateTime.Now,
                    SourceServerId = 0,
                    SourceUrl = url,
                    Value = errorValue
                });
                df.Context.SaveChanges();
            }
        }
    }
}
