/*
 * Row holding one serialized text value in DicsSerialized, with an optional creation time.
 */
using System;

namespace MeltaNor.JalnoZo.vDataScraper.Business.Entities
{
    public class DictSerialized
    {
        public int ID { get; set; }
        public DateTime? CreateDate { get; set; }
        public string DicsSerialized { get; set; }
    }
}
