/*
 * Fixes the contract for listing parsers: subclasses supply the per-page results and the next page
 * URL, and ParseIndexPage wraps the result extraction so failures are logged instead of thrown.
 */
namespace MeltaNor.JalnoZo.vDataScraper.DataScraper.PageParser.Default.Base
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Text;
    using NLog;
    using MeltaNor.JalnoZo.vDataScraper.DataScraper.Base;

    #endregion

    internal abstract class IndexPageParserBase<T> : PageParserBase
    {
        #region Public Properties

        public abstract string NextPageUrl { get; }

        #endregion

        #region Protected Methods

        protected abstract List<T> GetPageParseResults();

        #endregion

        #region Constructors and Destructors

        public IndexPageParserBase()
        {
        }

        public IndexPageParserBase(string url, Encoding defaultEncoding = null)
            : base(url, defaultEncoding)
        {
        }

        #endregion

        #region Public Methods

        public virtual List<T> ParseIndexPage()
        {
            // This list is kept as the return value when GetPageParseResults throws, so a failed
            // page gives an empty list rather than an exception.
            var result = new List<T>();

            try
            {
                result = this.GetPageParseResults();
            }
            catch (Exception e)
            {
                Logger.LogException(NLog.LogLevel.Error, string.Empty, e);
            }

            return result;
        }

        #endregion
    }
}
