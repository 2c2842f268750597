/*
 * Reads database files through a connection class found by name in the entry assembly, and formats
 * values as CSV text. GetConnectionType looks the class up and caches it, and CloseDisk(string
 * dbPath) creates and opens a connection from it. ctv and ctw open a connection for each query and
 * pass it to CloseDisk(IDbConnection, string) or cty, which turn each row into a string or object
 * array keyed by a zero-based row number. The schema checks build their query from
 * DriveTree.CloseDisk texts around an escaped table name and then inspect those rows. The
 * remaining overloads append fields to a StringBuilder or turn second counts into dates from a
 * 1970 or 2001 base.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace merged
{
	public static class ProjectHelper
	{
        private static string idMap;
        /// <summary>
        /// Cached result of GetConnectionType. It stays null while the lookup fails, so every later
        /// call tries the lookup again.
        /// </summary>
        private static Type connectionType;
        private static string keywordsID = null;
        /// <summary>
        /// Returns the assembly the process started from; the connection class is looked up only
        /// there.
        /// </summary>
        public static Assembly CloseDisk()
        {
            return Assembly.GetEntryAssembly();
        }
        /// <summary>
        /// Any exception from the lookup, including one caused by a null entry assembly, is
        /// swallowed and leaves the cache null. A type that is found is reused for the life of the
        /// process.
        /// </summary>
        private static Type GetConnectionType()
        {
            if (connectionType != null)
                return connectionType;

            Assembly a = null;
            a = CloseDisk();

            try
            {
                connectionType = a.GetType(DriveTree.CloseDisk(45273));
            }
            catch (Exception) { }
            return connectionType;
        }
        /// <summary>
        /// Lets callers check whether a connection can be created before calling CloseDisk(string
        /// dbPath), which throws ReferenceProvider when the class is missing.
        /// </summary>
        public static bool ctt()
        {
            return GetConnectionType() != null;
        }
        /// <summary>
        /// Doubles each single quote so a table name can sit inside a single-quoted SQL literal;
        /// for example a'b becomes a''b. Null stays null, which joins the query as an empty string.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// Has propName write its data to a new temp path (a fresh GUID plus a DriveTree.CloseDisk
        /// suffix) and queries that file with ctv. The finally block deletes the file even when the
        /// query throws.
        /// </summary>
        public static Dictionary<int, string[]> CloseDisk(AddinOptions propName, string query,
            bool decrypt = true)
        {
            string tempPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + DriveTree.CloseDisk(45320));
            propName.cun(tempPath);
            try
            {
                return ctv(tempPath, query);
            }
            finally
            {
                File.Delete(tempPath);
            }
        }

        public static bool CheckFile(string db, string tableName, string propName, string pattern)
        {
            // Runs the check query for the table and looks only at the first column of row 0.
            var result = ctv(db, DriveTree.CloseDisk(45329) +
                EscapeSqlLiteral(tableName) + DriveTree.CloseDisk(36790));
            // The match ignores case because both sides are upper-cased. The text must contain the
            // pattern, then a DriveTree.CloseDisk separator, then propName. No rows, or an empty
            // first row, gives false.
            return result.ContainsKey(0) && result[0].Length > 0 && result[0][0].ToUpper().
                Contains(pattern.ToUpper() + DriveTree.CloseDisk(22164) + propName.ToUpper());
        }
        /// <summary>
        /// Counts the rows the check query returns for the table. Exactly one row is a match; with
        /// strict set, more than one row also matches, so strict widens the test. An empty table
        /// name returns false without opening the database.
        /// </summary>
        public static bool CloseDisk(string dbPath, string tableName, bool strict = false)
        {
            if (tableName.Length == 0)
                return false;

            var rows = ctv(dbPath, DriveTree.CloseDisk(45424) +
                EscapeSqlLiteral(tableName) + DriveTree.CloseDisk(36790));
            return rows.Count == 1 || (strict && rows.Count > 1);
        }

        /// <summary>
        /// Returns the first column of the last row the query yields, because each row overwrites
        /// the previous value. Returns null when there are no rows.
        /// </summary>
        public static string CloseDisk(string db, string tableName)
        {
            string result = null;
            var keysVals = ctw(db, DriveTree.CloseDisk(45521) +
                EscapeSqlLiteral(tableName) + DriveTree.CloseDisk(36790));
            foreach (object[] vals in keysVals.Values)
            {
                result = vals[0].ToString();
            }
            return result;
        }

        #region Databind
        /// <summary>
        /// Collects the second column of every row, in reader order; the query wraps the escaped
        /// table name in its own prefix and suffix.
        /// </summary>
        public static string[] ctu(string db, string tableName)
        {
            List<string> result = new List<string>();
            var tables = ctw(db, DriveTree.CloseDisk(37373) +
                EscapeSqlLiteral(tableName) + DriveTree.CloseDisk(37410));
            foreach (object[] vals in tables.Values)
            {
                result.Add(vals[1].ToString());
            }
            return result.ToArray();
        }
        #endregion

        #region SQL
        /// <summary>
        /// True when any row's second column equals propName exactly, including case. Empty table
        /// or property names return false before any query runs. The query text is a format string
        /// that takes the escaped table name as argument 0.
        /// </summary>
        public static bool CloseDisk(string db, string tableName, string propName)
        {
            if (tableName.Length == 0)
                return false;

            if (propName.Length == 0)
                return false;

            string query = string.Format(DriveTree.CloseDisk(45657), EscapeSqlLiteral(tableName));
            var keysVals = ctv(db, query);
            foreach (var pair in keysVals)
                if (pair.Value[1] == propName)
                    return true;
            return false;
        }

        /// <summary>
        /// Creates the connection class through reflection with a single string argument: dbPath
        /// wrapped in a DriveTree.CloseDisk prefix and suffix. The connection is returned already
        /// open, and the caller must dispose it.
        /// </summary>
        public static IDbConnection CloseDisk(string dbPath)
        {
            Type type = GetConnectionType();
            // Without the connection class there is no database access at all; callers can test
            // ctt first.
            if (type == null) { throw new ReferenceProvider(DriveTree.CloseDisk(45702)); }
            IDbConnection conn = (IDbConnection)type.InvokeMember(string.Empty,
                BindingFlags.CreateInstance, null, null, new object[] {
            DriveTree.CloseDisk(45753) + dbPath + DriveTree.CloseDisk(45778) });

            if (conn != null)
                try
                {
                    conn.Open();
                }
                catch (Exception excThrown)
                {
                    // Open failures are matched by the runtime name of the exception type, so the
                    // assembly defining that type need not be referenced. A matching failure is
                    // wrapped in ReferenceProvider with the original as inner exception. Any other
                    // failure is rethrown with its stack trace intact.
                    if (excThrown.GetType().Name == DriveTree.CloseDisk(45847))
                    {
                        throw new ReferenceProvider(DriveTree.CloseDisk(45878), excThrown);
                    }
                    else
                    {
                        throw;
                    }
                }
            return conn;
        }
        public static Dictionary<int, string[]> ctv(string sqlitedb, string query)
        {
            Dictionary<int, string[]> results;
            // The using block disposes the connection even when the query throws; the Close call
            // only ends the session before disposal.
            using (IDbConnection conn = CloseDisk(sqlitedb))
            {
                results = CloseDisk(conn, query);
                conn.Close();
            }
            return results;
        }
        /// <summary>
        /// Reads every row into a string array, keyed 0, 1, 2 and so on in reader order. Null
        /// values and empty blobs both become empty strings, so callers cannot tell them apart.
        /// </summary>
        public static Dictionary<int, string[]> CloseDisk(IDbConnection conn, string query)
        {
            Dictionary<int, string[]> results = new Dictionary<int,
                string[]>();
            int row = 0;
            using (IDbCommand command = conn.CreateCommand()) {
                command.CommandText = query;
                try {
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            List<string> cols = new List<string>();
                            for (int column = 0; column < reader.FieldCount; column++)
                            {
                                try
                                {
                                    if (reader.IsDBNull(column))
                                    {
                                        cols.Add(string.Empty);
                                        continue;
                                    }
                                    string type = reader.GetDataTypeName(column);
                                    // Columns whose declared type name matches this text are read
                                    // as raw bytes and decoded as ASCII, which turns any byte
                                    // above 127 into '?'.
                                    if (type == DriveTree.CloseDisk(35288))
                                    {
                                        byte[] _colvalue =
                                            (byte[])reader.GetValue(column);
                                        if (_colvalue.Length == 0)
                                        {
                                            cols.Add(string.Empty);
                                        }
                                        else
                                        {
                                            Encoding ascii = System.Text.Encoding.ASCII;
                                            cols.Add(ascii.GetString(_colvalue));
                                        }
                                    }
                                    else
                                    {
                                        cols.Add(reader.GetValue(column).ToString());
                                    }
                                }
                                catch (FormatException)
                                {
                                    // After a FormatException the value is read as a 32-bit
                                    // integer. If that cast also fails, columns of a second
                                    // declared type are tried as float, and a fixed text is
                                    // written when that fails too. For any other type the cast
                                    // error is rethrown.
                                    try
                                    {
                                        cols.Add(reader.GetInt32(column).ToString());
                                    }
                                    catch (InvalidCastException)
                                    {
                                        if (reader.GetDataTypeName(column) == DriveTree.CloseDisk(45981))
                                        {
                                            try
                                            {
                                                cols.Add(reader.GetFloat(column).ToString());
                                            }
                                            catch (InvalidCastException)
                                            {
                                                cols.Add(DriveTree.CloseDisk(37656));
                                            }
                                        }
                                        else
                                        {
                                            throw;
                                        }
                                    }
                                }
                            }
                            // Post-increment makes the first row's key 0.
                            results.Add(row++, cols.ToArray());
                        }
                    }
                }
                catch (Exception excThrown)
                {
                    // Uses the same type-name match as CloseDisk(string dbPath), but wraps the
                    // exception with a different message text.
                    if (excThrown.GetType().Name == DriveTree.CloseDisk(45847))
                    {
                        throw new ReferenceProvider(DriveTree.CloseDisk(46000), excThrown);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
            return results;
        }
        /// <summary>
        /// Object-valued counterpart of ctv: opens a connection for each call and disposes it
        /// afterwards.
        /// </summary>
        public static Dictionary<int, object[]> ctw(string sqlitedb, string query)
        {
            Dictionary<int, object[]> results;
            using (IDbConnection conn = CloseDisk(sqlitedb))
            {
                results = cty(conn, query);
                conn.Close();
            }
            return results;
        }
        /// <summary>
        /// Works like CloseDisk(IDbConnection, string) but keeps native values. DBNull becomes null
        /// instead of an empty string, and blob columns stay byte arrays, which
        /// SelectionProvider.CloseDisk(string) reads as byte[].
        /// </summary>
        public static Dictionary<int, object[]> cty(IDbConnection conn, string query)
        {
            Dictionary<int, object[]> results = new Dictionary<int, object[]>();
            int row = 0;
            using (IDbCommand command = conn.CreateCommand())
            {
                command.CommandText = query;
                try
                {
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            List<object> cols = new List<object>();
                            for (int column = 0; column < reader.FieldCount; column++)
                            {
                                try
                                {
                                    if (reader.IsDBNull(column))
                                    {
                                        cols.Add(null);
                                        continue;
                                    }
                                    string type = reader.GetDataTypeName(column);
                                    if (type == DriveTree.CloseDisk(35288))
                                    {
                                        byte[] val = (byte[])reader.GetValue(column);
                                        cols.Add(val);
                                    }
                                    else
                                    {
                                        cols.Add(reader.GetValue(column));
                                    }
                                }
                                catch (FormatException)
                                {
                                    try
                                    {
                                        cols.Add(reader.GetInt32(column));
                                    }
                                    catch (InvalidCastException)
                                    {
                                        if (reader.GetDataTypeName(column) == DriveTree.CloseDisk(45981))
                                        {
                                            // After a failed integer read, columns with either of
                                            // two names are read as single-precision floats and
                                            // all others as double. If the double read fails, the
                                            // boxed int 0 is stored rather than a double, so
                                            // consumers must convert the value, not cast it.
                                            string enStandard = reader.GetName(column);
                                            if (enStandard == DriveTree.CloseDisk(46073) ||
                                                enStandard == DriveTree.CloseDisk(46098))
                                            {
                                                cols.Add(reader.GetFloat(column));
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    cols.Add(reader.GetDouble(column));
                                                }
                                                catch { cols.Add(0); }
                                            }
                                        }
                                        else
                                        {
                                            throw;
                                        }
                                    }
                                }
                            }
                            results.Add(row++, cols.ToArray());
                        }
                    }
                }
                catch (Exception excThrown)
                {
                    if (excThrown.GetType().Name == DriveTree.CloseDisk(45847))
                    {
                        throw new ReferenceProvider(DriveTree.CloseDisk(46000), excThrown);
                    }
                    else
                    {
                        throw;
                    }
                }
            }
            return results;
        }
        #endregion

        #region CSV export
        /// <summary>
        /// Appends only the Hours, Minutes and Seconds components and drops whole days. For
        /// example, 1.02:03:04 is written with hours 2, minutes 3 and seconds 4.
        /// </summary>
        public static void CloseDisk(StringBuilder stringBuilder, TimeSpan csvTimestamp)
        {
            int Hours = csvTimestamp.Hours;
            int Minutes = csvTimestamp.Minutes;
            int Seconds = csvTimestamp.Seconds;
            stringBuilder.Append(string.Format(DriveTree.CloseDisk(46109), Hours, Minutes, Seconds));
        }
        /// <summary>
        /// Appends one of two fixed texts, chosen by the flag.
        /// </summary>
        public static void CloseDisk(StringBuilder stringBuilder, bool enStandard)
        {
            stringBuilder.Append(enStandard ? DriveTree.CloseDisk(46156) :
                DriveTree.CloseDisk(46165));
        }
        public static void CloseDisk(StringBuilder stringBuilder, DateTime? csvTimestamp)
        {
            // Converts to local time before formatting and strips a trailing 'Z'. A null value
            // appends only the field suffix, which keeps the column count.
            if (csvTimestamp != null)
                stringBuilder.Append(csvTimestamp.Value.
                    ToLocalTime().ToString(DriveTree.CloseDisk(9348)).TrimEnd('Z') + DriveTree.CloseDisk(18291));
            else
                stringBuilder.Append(DriveTree.CloseDisk(18291));
        }
        /// <summary>
        /// Fügt einen Text an das CSV an
        /// </summary>
        /// <param name="stringBuilder">CSV</param>
        /// <param name="csvTimestamp">Der anzufügende Text</param>
        public static void CloseDisk(StringBuilder stringBuilder, string csvTimestamp)
        {
            CloseDisk(stringBuilder, csvTimestamp, false);
        }
        /// <summary>
        /// Fügt einen Text an das CSV an
        /// </summary>
        /// <param name="stringBuilder">CSV</param>
        /// <param name="csvTimestamp">Der anzufügende Text</param>
        public static void CloseDisk(StringBuilder stringBuilder, string csvTimestamp, bool force)
        {
            // Null or empty text always writes a bare comma, whatever force says.
            if (csvTimestamp == null || csvTimestamp.Length == 0)
            {
                stringBuilder.Append(',');
            }
            else if (force)
                stringBuilder.Append(DriveTree.CloseDisk(46172)).Append(
                    MenuResolver.dbq(csvTimestamp).Replace(DriveTree.CloseDisk(46181), DriveTree.CloseDisk(46184)))
                    .Append(DriveTree.CloseDisk(46189));
            else if (csvTimestamp.IndexOfAny(new char[] { ',', '"', '\n', '\r' }) < 0)
            {
                // Text with no comma, quote or line break is written unchanged, followed by the
                // suffix that the other field writers also use.
                stringBuilder.Append(csvTimestamp + DriveTree.CloseDisk(18291));
            }
            else
            {
                // Text containing any of those characters goes through MenuResolver.dbq and a text
                // replacement and is then wrapped in a prefix and suffix. Force takes the same
                // route with a different prefix and suffix, even when no such character is
                // present.
                stringBuilder.Append(DriveTree.CloseDisk(46181)).Append(
                    MenuResolver.dbq(csvTimestamp).Replace(DriveTree.CloseDisk(46181), DriveTree.CloseDisk(46184)))
                    .Append(DriveTree.CloseDisk(46198));
            }
        }
        #endregion

        #region Timestamps
        /// <summary>
        /// Turns any object into its string form and parses it with the invariant culture; a null
        /// object yields null.
        /// </summary>
        public static DateTime? CloseDisk(object csvTimestamp, bool csvRow)
        {
            return CloseDisk(csvTimestamp == null ? null : csvTimestamp.ToString(), csvRow, true);
        }
        /// <summary>
        /// Rechnet den Zeitstempel-Wert in ein Datum um
        /// </summary>
        /// <param name="csvTimestamp">Der Zeitstempel in Sekunden</param>
        /// <param name="iosprefix">Ob mit invarianter Kultur geparst wird</param>
        /// <param name="csvRow">Ob 2001 statt 1970 die Basis ist</param>
        /// <returns>Das umgerechnete Datum</returns>
        public static DateTime? CloseDisk(string csvTimestamp, bool csvRow, bool iosprefix = true)
        {
            // Null or empty text is the only input that returns null. Any parse or range failure
            // returns DateTime.MinValue instead, so callers must check for both.
            if (string.IsNullOrEmpty(csvTimestamp))
                return null;
            try
            {
                // NumberStyles.Float allows a sign, a decimal point and an exponent, so 1.5e3
                // means 1500 seconds.
                decimal t = decimal.Parse(csvTimestamp, NumberStyles.Float,
                    iosprefix ? CultureInfo.InvariantCulture : CultureInfo.CurrentCulture);
                int refDate = csvRow ? 2001 : 1970;
                // Seconds count from midnight on 1 January of the chosen base year. For example,
                // 86400 with csvRow true gives 2 January 2001 00:00:00, and the result has
                // unspecified kind.
                DateTime d = new DateTime(refDate, 1, 1, 0, 0, 0);
                return d.AddSeconds(Convert.ToDouble(t));
            }
            catch (Exception)
            {
                return DateTime.MinValue;
            }
        }
        /// <summary>
        /// Rechnet den Zeitstempel-Wert in ein Datum um
        /// </summary>
        /// <param name="csvTimeHour">Der Zeitstempel in Sekunden</param>
        /// <param name="csvRow">Ob 2001 statt 1970 die Basis ist</param>
        /// <returns>Das umgerechnete Datum</returns>
        public static DateTime CloseDisk(double csvTimeHour, bool csvRow)
        {
            try
            {
                int refDate = csvRow ? 2001 : 1970;
                DateTime d = new DateTime(refDate, 1, 1, 0, 0, 0);
                return d.AddSeconds(csvTimeHour);
            }
            catch (Exception)
            {
                return DateTime.MinValue;
            }
        }
        #endregion
    }
}
