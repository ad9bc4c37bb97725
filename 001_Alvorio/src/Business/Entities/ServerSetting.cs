/*
 * Named setting row for a source server, holding its parse settings as serialized text with a
 * modify time.
 */
using System;

namespace MeltaNor.JalnoZo.vDataScraper.Business.Entities
{
    public class ServerSetting
    {
        public int ID { get; set; }
        public string ParseSettingSerialized { get; set; }
        public Nullable<System.DateTime> ModifyDate { get; set; }
        public int SourceServerId { get; set; }
        public string Name { get; set; }
    }
}
