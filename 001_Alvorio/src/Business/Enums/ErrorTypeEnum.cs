/*
 * Integer error categories. Parsing and the converter kinds take 1–4, while System, App,
 * Extensions and CleanUp use spaced codes.
 */
using System;

namespace MeltaNor.JalnoZo.vDataScraper.Business.Enums
{
    public enum ErrorTypeEnum
    {
        Parser = 1,
        Converter = 2,
        ConverterAttribute = 3,
        ConverterAttributeValue = 4,

        System = 10,
        App = 15,
        
        Extensions = 20,
        CleanUp = 25
    }
}
