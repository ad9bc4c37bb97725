/*
 * Row with a nullable object type number and match percentage; advertisers, contacts and realties
 * reference it.
 */
using System;

namespace MeltaNor.JalnoZo.vDataScraper.Business.Entities
{
    public class ObjectAssociation
    {
        public long ID { get; set; }
        public Nullable<int> ObjectTypeEnum { get; set; }
        public Nullable<int> PercentMatch { get; set; }
    }
}
