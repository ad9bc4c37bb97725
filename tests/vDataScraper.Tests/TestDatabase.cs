/*
 * Creates an empty SQLite database for a test. A uniquely named directory under the temp folder
 * gets vDataScraper.db, built by running schema.sql from the test output directory. The
 * AppDomain's DataDirectory then points there, so connection strings using |DataDirectory| open
 * it.
 */
using System;
using System.Data.SQLite;
using System.IO;

namespace vDataScraper.Tests
{
    /// <summary>
    /// A fresh SQLite database built from 001_Alvorio/Database/schema.sql, used through the
    /// DataScraperEntities connection string of App.config (|DataDirectory|).
    /// </summary>
    public static class TestDatabase
    {
        public static string Create()
        {
            var directory = Path.Combine(Path.GetTempPath(), "vds-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            // schema.sql must sit next to the test assembly; ReadAllText throws if it is missing.
            var schema = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql"));
            using (var connection = new SQLiteConnection("data source=" + Path.Combine(directory, "vDataScraper.db")))
            {
                connection.Open();
                using (var command = new SQLiteCommand(schema, connection))
                {
                    command.ExecuteNonQuery();
                }
            }
            // Each call redirects DataDirectory to its new directory, replacing any earlier one in
            // this AppDomain.
            AppDomain.CurrentDomain.SetData("DataDirectory", directory);
            return directory;
        }
    }
}
