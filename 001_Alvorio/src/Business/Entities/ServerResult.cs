/*
 * Summary of one scraping run for a source server: counts of detail URLs, errors, updates, inserts
 * and entities, parse time, a method number and a message.
 */
using System;
using System.Collections.Generic;

namespace MeltaNor.JalnoZo.vDataScraper.Business.Entities
{
    public class ServerResult
    {
        public long ID { get; set; }
        public DateTime? CreateDate { get; set; }
        public int? SourceServerId { get; set; }
        public int? AllDetailUrlCount { get; set; }
        public int? ErrorsCount { get; set; }
        public int? UpdatedCount { get; set; }
        public int? InsertedCount { get; set; }
        public string Message { get; set; }
        public int? WhichMethod { get; set; }
        public int? ParsingTime { get; set; }
        public int? RealtyCount { get; set; }
        public int? BrokerCount { get; set; }
        public int? AdvertiserCount { get; set; }
        public long? ActualDetailUrlId { get; set; }


        /// <summary>
        /// Formats CreateDate as a short date in the current culture; a null CreateDate becomes
        /// DateTime.MinValue, so it shows as the first day of year 1 rather than an empty string.
        /// </summary>
        public string Date
        {
            get { return CreateDate.GetValueOrDefault().ToShortDateString(); }
        }
    }
}
