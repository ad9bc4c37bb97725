/*
 * Pairs a stream with the URL it belongs to and a GetMoreStuffEnum flag. All three are set in the
 * constructor and stay writable afterwards.
 */
using System.IO;
using MeltaNor.JalnoZo.vDataScraper.DataScraper.Enums;

namespace MeltaNor.JalnoZo.vDataScraper.DataScraper.DataClasses
{
    internal class QueueItemAsync
    {
        public QueueItemAsync(Stream stream, string url, GetMoreStuffEnum moreStuff)
        {
            this.Stream = stream;
            this.Url = url;
            this.MoreStuff = moreStuff;
        }

        public GetMoreStuffEnum MoreStuff { get; set; }

        public Stream Stream { get; set; }

        public string Url { get; set; }
    }
}
