/*
 * Join row linking one realty to one attribute by their keys, forming the many-to-many link
 * between them.
 */
using System;

namespace MeltaNor.JalnoZo.vDataScraper.Business.Entities
{
    public class RealtyAttribute
    {
        public long ID { get; set; }
        public long RealtyId { get; set; }
        public int AttributeId { get; set; }

        public virtual Attribute Attribute { get; set; }
        public virtual Realty Realty { get; set; }
    }
}
