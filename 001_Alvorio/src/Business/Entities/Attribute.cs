/*
 * Lookup value for realty attributes with an optional group, priority and two flags;
 * RealtyAttribute rows join it to realties, many to many.
 */
using System;
using System.Collections.Generic;

namespace MeltaNor.JalnoZo.vDataScraper.Business.Entities
{
    public class Attribute
    {
        /// <summary>
        /// The collection starts empty so links can be added to a new attribute at once.
        /// </summary>
        public Attribute()
        {
            this.RealtyAttribute = new HashSet<RealtyAttribute>();
        }

        public int ID { get; set; }
        public string Value { get; set; }
        public Nullable<int> GroupId { get; set; }
        public Nullable<int> Priority { get; set; }
        public Nullable<bool> DescribingType { get; set; }
        public Nullable<bool> Important { get; set; }

        public virtual ICollection<RealtyAttribute> RealtyAttribute { get; set; }
    }
}
