/*
 * Defines four parser run states with fixed values; Stopped is zero and so is the enum's default.
 */
namespace MeltaNor.JalnoZo.vDataScraper.DataScraper.Enums
{
    /// <summary>
    /// State
    /// </summary>
    public enum ParserStateEnum
    {
        Stopped = 0,
        Running = 1,
        Paused = 2,
        RunningFromPaused = 3,
    }
}
