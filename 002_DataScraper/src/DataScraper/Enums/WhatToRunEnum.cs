/*
 * Selects which parser task to run, with explicit non-contiguous values 1, 2, 5, 10 and 20, so
 * only these five numbers cast to a named task.
 */
namespace MeltaNor.JalnoZo.vDataScraper.DataScraper.Enums
{
    /// <summary>
    /// Parser task to run
    /// </summary>
    public enum WhatToRunEnum
    {
        GetAllProperties = 1,
        GetAllAdvertisers = 2,
        GetAllPropertiesOfMissingAdvertisers = 5,
        GetAllUncompleteAdvertisers = 10,
        TestLookups = 20,
    }
}
