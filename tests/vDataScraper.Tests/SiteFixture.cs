using System;
using System.IO;
using System.Linq;
using MeltaNor.JalnoZo.vDataScraper.Business;
using MeltaNor.JalnoZo.vDataScraper.DataScraper;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.Enums;
using Xunit;

namespace vDataScraper.Tests
{
    /// <summary>
    /// The test site's database (VDS_SITE_ROOT/App_Data, a fresh copy made by run.sh) filled once by a scrape of the
    /// stand-in portal for the three seeded servers.
    /// </summary>
    public class SiteFixture
    {
        public SiteFixture()
        {
            UseSiteDatabase();
            using (var facade = new FacadeSecured())
            {
                // The scrape runs only once per database. A copy that already holds realties is
                // used as it stands.
                if (facade.Context.RealtySet.Any())
                {
                    return;
                }
                facade.GetFilters().ForEach(server => new ManagerAsync(server).DoAction(WhatToRunEnum.GetAllProperties));
            }
        }

        public void UseSiteDatabase()
        {
            var root = Environment.GetEnvironmentVariable("VDS_SITE_ROOT") ?? Path.Combine("..", ".run", "testsite", "root");
            // DataDirectory is per AppDomain and other tests change it, so this is called before
            // each use of the site's database.
            AppDomain.CurrentDomain.SetData("DataDirectory", Path.Combine(root, "App_Data"));
        }
    }

    [CollectionDefinition("site")]
    public class SiteCollection : ICollectionFixture<SiteFixture>
    {
    }
}
