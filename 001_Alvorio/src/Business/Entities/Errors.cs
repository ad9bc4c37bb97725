/*
 * Error record for one source URL and server, with an optional category number, text in Value and
 * a creation time.
 */
using System;

namespace MeltaNor.JalnoZo.vDataScraper.Business.Entities
{
    public class Errors
    {
        public long ID { get; set; }
        public string SourceUrl { get; set; }
        public int SourceServerId { get; set; }
        public Nullable<int> Category { get; set; }
        public string Value { get; set; }
        public DateTime? CreateDate { get; set; }
    }
}
