/*
 * Lookup value for a price unit with optional priority; realties refer to it by PriceUnitId, and
 * the collection starts empty for new rows.
 */
using System;
using System.Collections.Generic;

namespace MeltaNor.JalnoZo.vDataScraper.Business.Entities
{
    public class PriceUnit
    {
        public PriceUnit()
        {
            this.Realty = new HashSet<Realty>();
        }

        public int ID { get; set; }
        public string Value { get; set; }
        public Nullable<int> Priority { get; set; }

        public virtual ICollection<Realty> Realty { get; set; }
    }
}
