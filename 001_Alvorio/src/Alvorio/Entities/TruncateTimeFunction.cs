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
}
