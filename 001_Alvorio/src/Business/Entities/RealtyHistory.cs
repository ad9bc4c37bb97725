/*
 * Snapshot of a listing's operation, process state and price at one modify time, tied to its
 * realty by RealtyId; unlike in Realty, OperationId and RealtyProcess are required here.
 */
using System;

namespace MeltaNor.JalnoZo.vDataScraper.Business.Entities
{
    public class RealtyHistory
    {
        public long ID { get; set; }
        public long RealtyId { get; set; }
        public DateTime ModifyDate { get; set; }
        public int OperationId { get; set; }
        public int RealtyProcess { get; set; }
        public Nullable<int> PriceNum { get; set; }
        public Nullable<int> PriceUnitId { get; set; }
        public string PriceInfo { get; set; }

        public virtual Realty Realty { get; set; }
    }
}
