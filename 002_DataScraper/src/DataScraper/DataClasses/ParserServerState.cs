/*
 * Gathers the timings and counters of one parser server run and formats them as a text or HTML
 * report. SetIndexTime and SetDetailTime add to the running totals instead of replacing them, so
 * they can be called once per processed page or detail. ToString and ToHtmlString share one
 * argument list in ReturnString and differ only in how lines are broken.
 */
using System;
using System.Collections.Concurrent;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.Enums;

namespace MeltaNor.JalnoZo.vDataScraper.DataScraper.DataClasses
{
    public class ParserServerState
    {
        public WhatToRunEnum ActualProcess { get; set; }

        /// <summary>
        /// Sums nine of the timing fields. DetailAttributes, DetailProperties, DetailDBLoad and
        /// RealTimeSpan are left out, so this total can differ from RealTimeSpan.
        /// </summary>
        public TimeSpan AllTimeRunning
        {
            get { return DetailAgilityLoad + DetailDBSave + DetailParse + DetailParse2 + DetailStream + IndexAgilityLoad + IndexDBSave + IndexParse + IndexStream; }
        }

        /// <summary>
        /// Counts updates plus inserts; errors are not included.
        /// </summary>
        public int Count { get { return UpdatedCount + InsertedCount; } }

        public TimeSpan DetailAgilityLoad { get; set; }

        public TimeSpan DetailAttributes { get; set; }

        public TimeSpan DetailDBLoad { get; set; }

        public TimeSpan DetailDBSave { get; set; }

        public TimeSpan DetailParse { get; set; }

        public TimeSpan DetailParse2 { get; set; }

        public TimeSpan DetailProperties { get; set; }

        public TimeSpan DetailStream { get; set; }

        public int ErrorsCount { get; set; }

        public TimeSpan IndexAgilityLoad { get; set; }

        public TimeSpan IndexDBSave { get; set; }

        public int IndexGainedUrls { get; set; }

        public int IndexPages { get; set; }

        public TimeSpan IndexParse { get; set; }

        public TimeSpan IndexStream { get; set; }

        public int InsertedCount { get; set; }

        public bool IsDebug { get; set; }

        public string Message { get; set; }

        public long ParsingResultId { get; set; }

        public TimeSpan RealTimeSpan { get; set; }

        public ParserStateEnum State { get; set; }

        public int UpdatedCount { get; set; }

        /// <summary>
        /// Adds to the stored totals. DetailStream, DetailAttributes, DetailProperties and
        /// DetailDBLoad are not touched here and are set through their own properties.
        /// </summary>
        public void SetDetailTime(TimeSpan detailAgilityLoad, TimeSpan detailParse, TimeSpan detailParse2, TimeSpan detailDBSave)
        {
            DetailAgilityLoad += detailAgilityLoad;
            DetailParse += detailParse;
            DetailParse2 += detailParse2;
            DetailDBSave += detailDBSave;
        }

        public void SetIndexTime(TimeSpan indexAgilityLoad, TimeSpan indexParse, TimeSpan indexDBSave)
        {
            IndexAgilityLoad += indexAgilityLoad;
            IndexParse += indexParse;
            IndexDBSave += indexDBSave;
        }

        /// <summary>
        /// Uses &lt;br /&gt; where ToString uses {0}, so argument {0} goes unused in this format.
        /// </summary>
        public string ToHtmlString()
        {
            return this.ReturnString("<br />-Index (S:{1}; A:{2}; P:{3}; DBS:{4})<br />-Detail (S:{5}; A:{6}; P1:{7}; P2:{8}(At:{10}; Vl:{11}; Lo:{19}); DBS:{9})<br />-Celkem {12}/{13} ({20}) (Error:{14}; Update:{15}; Insert:{16}; IPages:{17}; IUrls:{18};)");
        }

        public override string ToString()
        {
            return ReturnString("{0}-Index (S:{1}; A:{2}; P:{3}; DBS:{4}){0}-Detail (S:{5}; A:{6}; P1:{7}; P2:{8}(At:{10}; Vl:{11}; Lo:{19}); DBS:{9}){0}-Celkem {12}/{13} ({20}) (Error:{14}; Update:{15}; Insert:{16}; IPages:{17}; IUrls:{18};)");
        }

        /// <summary>
        /// Argument positions are shared by both formats. {1}-{11} and {19} are stage timings in
        /// seconds, {12} is RealTimeSpan, {13} is Count, {14}-{18} are the counters and {20} is
        /// AllTimeRunning. A new value has to go at {21} or later so the existing placeholders keep
        /// pointing at the same fields.
        /// </summary>
        private string ReturnString(string format)
        {
            return string.Format(format,
                System.Environment.NewLine,
                IndexStream.TotalSeconds,
                IndexAgilityLoad.TotalSeconds,
                IndexParse.TotalSeconds,
                IndexDBSave.TotalSeconds,
                DetailStream.TotalSeconds,
                DetailAgilityLoad.TotalSeconds,
                DetailParse.TotalSeconds,
                DetailParse2.TotalSeconds,
                DetailDBSave.TotalSeconds,
                DetailAttributes.TotalSeconds,
                DetailProperties.TotalSeconds,
                RealTimeSpan,
                Count,
                ErrorsCount,
                UpdatedCount,
                InsertedCount,
                IndexPages,
                IndexGainedUrls,
                DetailDBLoad.TotalSeconds,
                AllTimeRunning);
        }
    }
}
