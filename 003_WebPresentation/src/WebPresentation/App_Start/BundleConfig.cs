/*
 * Registers two script bundles keyed by virtual path; Scripts.Render later replaces each key with
 * one script tag per listed file, in the order given.
 */
using System.Web.Optimization;

namespace MeltaNor.JalnoZo.vDataScraper.WebPresentation
{
    public class BundleConfig
    {
        public static void RegisterBundles(BundleCollection bundles)
        {
            bundles.Add(new ScriptBundle("~/bundles/site").Include("~/Scripts/site.js", "~/Scripts/maps.js"));
            bundles.Add(new ScriptBundle("~/bundles/secured").Include("~/Scripts/charts.js", "~/Scripts/dictionary.js"));
        }
    }
}
