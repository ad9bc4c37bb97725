/*
 * Key and value pair stored as a row with an integer ID.
 */
namespace MeltaNor.JalnoZo.vDataScraper.Business.Entities
{
    public class DictionaryErrors
    {
        public int ID { get; set; }
        public string DicKey { get; set; }
        public string DicValue { get; set; }
    }
}
