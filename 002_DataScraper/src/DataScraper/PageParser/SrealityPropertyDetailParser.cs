/*
 * Adjusts picture links after the default extraction, which has already removed spaces: every pic
 * substring is removed, and every dyn is replaced by a fixed image-host prefix.
 */
namespace MeltaNor.JalnoZo.vDataScraper.DataScraper.PageParser
{
    #region Using Directives

    using System;
    using Settings;

    #endregion

    internal class SrealityPropertyDetailParser : Default.PropertyDetailParser
    {
        #region Constructors and Destructors

        public SrealityPropertyDetailParser(ParseSetting setting)
            : base(setting)
        {
        }

        #endregion

        #region Methods

        protected override void GetPicCollection()
        {
            var bigImageUrl = @"http://img.sreality.cz/big/dyn";

            base.GetPicCollection();

            this.Property.PicturesUrl = this.Property.PicturesUrl
                .Replace(@"pic", string.Empty).Replace(@"dyn", bigImageUrl);
        }

        #endregion
    }
}
