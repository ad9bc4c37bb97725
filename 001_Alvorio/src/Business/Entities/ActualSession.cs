/*
 * Plain record of one URL for a source server, flagged as an index page or not, with an optional
 * creation time and WhosUrl value.
 */
using System;

namespace MeltaNor.JalnoZo.vDataScraper.Business.Entities
{
    public class ActualSession
    {
        public long ID { get; set; }

        public int SourceServerId { get; set; }

        public string Url { get; set; }

        public bool IsIndexUrl { get; set; }

        public DateTime? CreateDate { get; set; }

        public int? WhosUrl { get; set; }
    }
}
