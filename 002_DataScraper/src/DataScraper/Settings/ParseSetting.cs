/*
 * Holds one site's scraping rules and run options, and loads and saves them in a file named after
 * the server in the current directory. The advertiser, property and broker rule groups, the
 * encoding and the counters are serialized; Errors and State are runtime-only and come through a
 * load untouched. Parsers share one instance, so its Errors list collects failures from every page
 * parsed with it.
 */
namespace MeltaNor.JalnoZo.vDataScraper.DataScraper.Settings
{
    #region Using Directives

    using System;
    using System.IO;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    using System.Xml.Serialization;
    using DataClasses;

    #endregion

    [Serializable]
    public class ParseSetting
    {
        /// <summary>
        /// Marks a setting that has no real server name; SaveSettingToFile refuses to write under
        /// it.
        /// </summary>
        private const string DefaultServerName = @"unknown";

        #region Constructors and Destructors

        public ParseSetting()
        {
            this.ServerName = DefaultServerName;
            this.Advertiser = new ParseSettingAdvertiser();
            this.Property = new ParseSettingProperty();
            this.Broker = new ParseSettingBroker();
            this.State = new ParserServerState();
            this.Errors = new ErrorList();
            this.Encoding = "utf-8";
        }

        #endregion

        #region Public Properties

        public ParseSettingAdvertiser Advertiser { get; set; }

        public ParseSettingBroker Broker { get; set; }

        public int CountToParse { get; set; }

        public bool Debug { get; set; }

        public string Encoding { get; set;  }

        [XmlIgnore]
        public ErrorList Errors { get; set; }

        public ParseSettingProperty Property { get; set; }

        public string ServerName { get; set; }

        public int SourceServerId { get; set; }

        [XmlIgnore]
        public ParserServerState State { get; set; }

        #endregion

        #region Public Methods

        public void LoadSettingFromFile(string fileName)
        {
            ParseSetting settings = null;

            if (!string.IsNullOrEmpty(fileName))
            {
                try
                {
                    // The file name is taken relative to the current working directory rather than
                    // the executable's folder, unless fileName is already absolute.
                    var readSettingFromFile = File.ReadAllText(Path.Combine(Directory.GetCurrentDirectory(), fileName));
                    settings = SettingsConstants.DeSerialize<ParseSetting>(readSettingFromFile);
                }
                catch
                {
                }
            }

            // Any read or deserialize failure leaves settings null, so the current values stay as
            // they were and no error is raised.
            if (settings != null)
            {
                // Only the serialized properties are copied; Errors and State keep their current
                // instances.
                Advertiser = settings.Advertiser;
                Broker = settings.Broker;
                CountToParse = settings.CountToParse;
                Debug = settings.Debug;
                Encoding = settings.Encoding;
                Property = settings.Property;
                ServerName = settings.ServerName;
                SourceServerId = settings.SourceServerId;
            }
        }

        public bool SaveSettingToFile()
        {
            // Saving is skipped for an empty or default server name, since the file is named after
            // it.
            if (!string.IsNullOrEmpty(this.ServerName) && this.ServerName != DefaultServerName)
            {
                var settingsToString = SettingsConstants.Serialize(this);
                if (!string.IsNullOrEmpty(settingsToString))
                {
                    lock (this.ServerName)
                    {
                        var settingFile = Path.Combine(Directory.GetCurrentDirectory(), ServerName);

                        try
                        {
                            File.WriteAllText(settingFile, settingsToString);
                            // Returns true only after a successful write; write errors fall
                            // through to false.
                            return true;
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }

            return false;
        }

        #endregion
    }
}
