using System;
using System.Data.SQLite;
using System.Globalization;

namespace MeltaNor.JalnoZo.vDataScraper.Business.Entities
{
    /// <summary>
    /// DbFunctions.TruncateTime, which System.Data.SQLite.EF6 passes to SQLite untranslated.
    /// </summary>
    [SQLiteFunction(Name = "TruncateTime", Arguments = 1, FuncType = FunctionType.Scalar)]
    public class TruncateTimeFunction : SQLiteFunction
    {
        /// <summary>
        /// Null or DBNull passes through as NULL. A DateTime is used as is; anything else is parsed
        /// as invariant text, and unparsable text throws FormatException. The result is midnight of
        /// the same date, so 14:30 on a day becomes 00:00 that day.
        /// </summary>
        public override object Invoke(object[] args)
        {
            if (args[0] == null || args[0] is DBNull)
            {
                return null;
            }

            var date = args[0] is DateTime ? (DateTime)args[0] : DateTime.Parse(Convert.ToString(args[0], CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            return date.Date;
        }
    }

    /// <summary>
    /// CHARINDEX(needle, haystack), which System.Data.SQLite.EF6 emits for string.Contains, ignoring case as the
    /// case-insensitive collation of the original database did (the search object lower-cases the searched text).
    /// </summary>
    [SQLiteFunction(Name = "charindex", Arguments = 2, FuncType = FunctionType.Scalar)]
    public class CharIndexFunction : SQLiteFunction
    {
        public override object Invoke(object[] args)
        {
            if (args[0] == null || args[0] is DBNull || args[1] == null || args[1] is DBNull)
            {
                return null;
            }

            var needle = Convert.ToString(args[0], CultureInfo.InvariantCulture);
            var haystack = Convert.ToString(args[1], CultureInfo.InvariantCulture);
            // IndexOf gives -1 for no match, so this returns 0 then and a 1-based position
            // otherwise. For example, needle "ab" in "xAB" gives 2, and an empty needle gives 1.
            return CultureInfo.InvariantCulture.CompareInfo.IndexOf(haystack, needle, CompareOptions.IgnoreCase) + 1;
        }
    }
}
