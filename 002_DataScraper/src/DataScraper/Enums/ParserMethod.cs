/*
 * Lists the ways a parse setting can read data from an HTML node, each with an explicit value
 * spaced by ten.
 */
namespace MeltaNor.JalnoZo.vDataScraper.DataScraper.Enums
{
    public enum ParserMethod
    {
        GetInnerTextFromHtmlNode = 0,
        GetHtmlNode = 10,
        GetHtmlNodes = 20,
        GetInnerHtmlFromHtmlNode = 30,
        GetAttributeFromHtmlNode = 40,
    }
}
