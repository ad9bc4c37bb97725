/*
 * A list of Errors entries with an overload that builds an entry from its parts.
 */
using System;
using System.Collections.Generic;
using MeltaNor.JalnoZo.vDataScraper.Business.Entities;
using MeltaNor.JalnoZo.vDataScraper.Business.Enums;

namespace MeltaNor.JalnoZo.vDataScraper.DataScraper.DataClasses
{
    public class ErrorList : List<Errors>
    {
        /// <summary>
        /// Stores the enum as its integer category and stamps the local time. Subtype and message
        /// are joined with "; ", so "Detail" and "timeout" become "Detail; timeout".
        /// </summary>
        public void Add(ErrorTypeEnum type, string subtype, string message, string sourceUrl, int sourceServerId)
        {
            this.Add(new Errors
            {
                Category = (int)type,
                SourceUrl = sourceUrl,
                SourceServerId = sourceServerId,
                CreateDate = DateTime.Now,
                Value = subtype + "; " + message,
            });
        }
    }
}
