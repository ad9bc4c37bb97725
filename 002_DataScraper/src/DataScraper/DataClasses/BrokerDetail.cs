/*
 * Carries one broker's contact data. The constructor creates an empty phone list, so numbers can
 * be added without a null check.
 */
using System.Collections.Generic;
namespace MeltaNor.JalnoZo.vDataScraper.DataScraper.DataClasses
{
    public class BrokerDetail
    {
        public BrokerDetail()
        {
            Phones = new List<string>();
        }

        public string AdvertiserOwnId { get; set; }

        public string FullName { get; set; }

        public string PhotoUrl { get; set; }

        public List<string> Phones { get; set; }

        public string Email { get; set; }
    }
}
