/*
 * Runs SQL against database files through connections made by an injected factory, and converts
 * timestamps counted from a 1970 or 2001 epoch. The two-argument ToggleRegistry overload must
 * register the factory and log callback first, because BuildDisk throws until it has and every
 * path-taking query method goes through it. Those methods open a connection, pass it to the
 * matching connection-taking method, then close and dispose it. Query results come back keyed by
 * zero-based row index, either as raw objects (fme, built from the lazy fmf) or as strings (fmg).
 * Exceptions whose type name matches one fixed name are rethrown wrapped in ComponentInfo.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace merged
{
    public static class GroupInvoker
    {
        static GroupInvoker()
        {
        }

        /// <summary>
        /// Receives the full connection string that BuildDisk builds around a database path; it is
        /// shared by all calls and stays null until registration.
        /// </summary>
        private static Func<string, IDbConnection> connectionFactory;
        /// <summary>
        /// Read only by the single-string overload; it is set together with the factory.
        /// </summary>
        private static Action<string> logger;

        public static void ToggleRegistry(Func<string, IDbConnection> online_server, Action<string> log)
        {
            // Both fields are static, so registering again replaces the factory and logger for
            // every later call.
            connectionFactory = online_server;
            logger = log;
        }

        /// <summary>
        /// Print Debug Message
        /// </summary>
        public static void ToggleRegistry(string message)
        {
            // Forwards the message to the callback stored at registration.
            logger(message);
        }

        /// <summary>
        /// Check if given key contains given string
        /// </summary>
        public static bool ToggleRegistry(string databasePath, string table,
            string columnType, string Key)
        {
            // Runs a query built around the escaped table name and tests only the first column of
            // the first row. Both sides are upper-cased, so the match ignores case, and it looks
            // for the key, a fixed joining text and the column type in that order.
            var rows = fmc(databasePath,
                PartitionFactory.ToggleRegistry(155148) + EscapeLiteral(table) + PartitionFactory.ToggleRegistry(133917));
            // No rows, or a first row with no columns, counts as no match rather than an error.
            if (!rows.ContainsKey(0)) return false;
            if (rows[0].Length == 0) return false;
            return rows[0][0].ToString().ToUpper().Contains(Key.ToUpper() + PartitionFactory.ToggleRegistry(2648) + columnType.ToUpper());
        }

        public static bool ToggleRegistry(string databasePath, string table, bool setPermissions = false)
        {
            // The finally block disposes the connection even when the check throws.
            var connection = BuildDisk(databasePath);
            try
            {
                return ToggleRegistry(connection, table, setPermissions);
            }
            finally
            {
                connection?.Dispose();
            }
        }

        public static bool ToggleRegistry(IDbConnection connection, string table, bool setPermissions = false)
        {
            // An empty table name returns false without touching the database.
            if (table.Length == 0) return false;
            var perm = fme(connection, PartitionFactory.ToggleRegistry(155243) + EscapeLiteral(table) + PartitionFactory.ToggleRegistry(133917));
            // Exactly one row means true. Zero rows always means false, and more than one row
            // means true only when setPermissions is set, so 2 rows gives true with the flag and
            // false without it.
            if (perm.Count != 1)
            {
                if (setPermissions) return perm.Count > 1;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Select first value as string
        /// </summary>
        public static string ToggleRegistry(string query, string Component)
        {
            // Each row overwrites value, so the result is the first column of the last row
            // returned, converted with ToString, or null when the query returns no rows.
            string value = null;
            foreach (var result in fmc(query,
                PartitionFactory.ToggleRegistry(155340) + EscapeLiteral(Component) + PartitionFactory.ToggleRegistry(133917)).Values)
                value = result[0].ToString();
            return value;
        }

        public static string[] fma(string query, string Component)
        {
            // Collects the second column (index 1) of each row in row order; a query with no rows
            // gives an empty array.
            var values = new List<string>();
            foreach (var result in
                fmc(query,
                    PartitionFactory.ToggleRegistry(155476) +
                    EscapeLiteral(Component) +
                    PartitionFactory.ToggleRegistry(155513)).Values)
                values.Add(result[1].ToString());
            return values.ToArray();
        }

        /// <summary>
        /// Check Key Has Value
        /// </summary>
        public static bool ToggleRegistry(string query, string Key, string Value)
        {
            // An empty key or value returns false before any query runs.
            if (Key.Length == 0) return false;
            if (Value.Length == 0) return false;
            // The escaped key fills the {0} slot of a format template.
            var q = string.Format(PartitionFactory.ToggleRegistry(155518), EscapeLiteral(Key));
            var results = fmc(query, q);
            // Compares the second column of each row to Value with exact, case-sensitive string
            // equality; the first match returns true.
            foreach (var result in results)
                if (result.Value[1].ToString() == Value)
                    return true;
            return false;
        }

        /// <summary>
        /// Doubling single quotes lets the value sit inside a single-quoted SQL literal, so it's
        /// becomes it''s; null passes through as null.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public static IDbConnection BuildDisk(string databasePath)
        {
            // Without a registered factory nothing can be opened, so this fails before any
            // connection string is built.
            if (connectionFactory == null) throw new ComponentInfo(PartitionFactory.ToggleRegistry(155563));
            // The path is placed between a fixed prefix and suffix to form the connection string
            // handed to the factory.
            var connection = connectionFactory(PartitionFactory.ToggleRegistry(155618) + databasePath +
                                                   PartitionFactory.ToggleRegistry(155643));
            // If the factory returns null, nothing is opened and null is returned.
            if (connection != null)
                try
                {
                    connection.Open();
                }
                catch (Exception ex)
                {
                    // Matching is by simple type name, so an exception class with that name from
                    // any namespace is wrapped; all others are rethrown with their original stack.
                    if (ex.GetType().Name == PartitionFactory.ToggleRegistry(155712))
                        throw new ComponentInfo(PartitionFactory.ToggleRegistry(155743), ex);
                    throw;
                }

            return connection;
        }

        /// <summary>
        /// Count query (insert, delete, update)
        /// </summary>
        public static int fmb(string databasePath, string sql)
        {
            int written;
            // Opens, executes, closes and disposes in that order, and dispose still runs if
            // execution throws.
            var connection = BuildDisk(databasePath);
            try
            {
                written = ToggleRegistry(connection, sql);
                connection.Close();
            }
            finally
            {
                connection?.Dispose();
            }

            return written;
        }

        /// <summary>
        /// Count query (insert, delete, update)
        /// </summary>
        public static int ToggleRegistry(IDbConnection connection, string sql)
        {
            // The connection must already be open and is left open for the caller; only the
            // command is disposed here.
            var updatedRecord = 0;
            using (IDbCommand oCmd = connection.CreateCommand())
            {
                oCmd.CommandText = sql;
                try
                {
                    updatedRecord = oCmd.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    // Uses the same type-name wrapping as BuildDisk, but with a different message.
                    if (ex.GetType().Name == PartitionFactory.ToggleRegistry(155712))
                        throw new ComponentInfo(PartitionFactory.ToggleRegistry(155846), ex);
                    throw;
                }
            }

            return updatedRecord;
        }

        public static byte[] flz(this string p)
        {
            // Null maps to null instead of throwing. Other strings are encoded with a named
            // encoding from PartitionFactory, the same one fmf uses to decode blob columns.
            if (p == null)
                return null;
            return System.Text.Encoding.GetEncoding(PartitionFactory.ToggleRegistry(15125)).GetBytes(p);
        }

        /// <summary>
        /// Return rows as an array
        /// </summary>
        public static Dictionary<int, object[]> fmc(string databasePath, string sql)
        {
            Dictionary<int, object[]> rows;
            // Follows the same open, run, close and dispose pattern as fmb, reading rows through
            // fme.
            var connection = BuildDisk(databasePath);
            try
            {
                rows = fme(connection, sql);
                connection.Close();
            }
            finally
            {
                connection?.Dispose();
            }

            return rows;
        }

        /// <summary>
        /// Return rows as an array
        /// </summary>
        public static Dictionary<int, object[]> fme(IDbConnection connection, string sql)
        {
            // Materializing the lazy fmf here drains the reader before the caller closes the
            // connection; keys are the row indices fmf yields, from 0 to n-1.
            return fmf(connection, sql).ToDictionary(row => row.Key, row => row.Value);
        }

        /// <summary>
        /// Return rows as an iterator
        /// </summary>
        public static IEnumerable<KeyValuePair<int, object[]>> fmf(IDbConnection connection, string sql)
        {
            // An iterator: nothing runs until enumeration starts, and the connection must stay
            // open while rows are read. The command and reader are disposed when enumeration ends
            // or the enumerator is disposed.
            var line = 0;
            using (IDbCommand oCmd = connection.CreateCommand())
            {
                oCmd.CommandText = sql;
                IDataReader oReader = null;
                // A try/catch cannot enclose yield return, so ExecuteReader, Read and each row's
                // conversion go through the generic ToggleRegistry helper to get the same
                // type-name wrapping.
                ToggleRegistry(() => oReader = oCmd.ExecuteReader());

                using (oReader)
                {
                    while (ToggleRegistry(() => oReader.Read()))
                    {
                        var objectOfValues = new List<object>();
                        // The lambda returns true only to fit the Func<A> signature of the helper.
                        ToggleRegistry(() =>
                        {
                            for (var i = 0; i < oReader.FieldCount; i++)
                                try
                                {
                                    // Database nulls become null entries, which keeps column
                                    // positions aligned.
                                    if (oReader.IsDBNull(i))
                                        objectOfValues.Add(null);
                                    else if (oReader.GetDataTypeName(i) == PartitionFactory.ToggleRegistry(155919))
                                    {
                                        // Columns with one particular declared type name are read
                                        // as byte arrays and decoded to text with the encoding flz
                                        // uses.
                                        var str = (byte[])oReader.GetValue(i);
                                        objectOfValues.Add(
                                            System.Text.Encoding.GetEncoding(PartitionFactory.ToggleRegistry(15125)).GetString(str));
                                    }
                                    else
                                    {
                                        objectOfValues.Add(oReader.GetValue(i));
                                    }
                                }
                                catch (FormatException)
                                {
                                    // When GetValue throws FormatException, the column is retried
                                    // as a 32-bit integer.
                                    try
                                    {
                                        objectOfValues.Add(oReader.GetInt32(i));
                                    }
                                    catch (InvalidCastException)
                                    {
                                        // If that cast also fails, columns of a second particular
                                        // type name are recovered: two specific column names are
                                        // read as float and any other as double.
                                        if (oReader.GetDataTypeName(i) == PartitionFactory.ToggleRegistry(155928))
                                        {
                                            var name = oReader.GetName(i);
                                            if (name == PartitionFactory.ToggleRegistry(155947) || name == PartitionFactory.ToggleRegistry(155972))
                                                objectOfValues.Add(oReader.GetFloat(i));
                                            else
                                                try
                                                {
                                                    objectOfValues.Add(oReader.GetDouble(i));
                                                }
                                                catch
                                                {
                                                    // A failed double read stores a boxed int 0, not a
                                                    // double. Columns of any other type rethrow the cast
                                                    // exception.
                                                    objectOfValues.Add(0);
                                                }
                                        }
                                        else throw;
                                    }
                                }

                            return true;
                        });

                        // line++ hands out 0, 1, 2 and so on, matching the order in which rows
                        // were read.
                        yield return new KeyValuePair<int, object[]>(line++, objectOfValues.ToArray());
                    }
                }
            }
        }

        private static A ToggleRegistry<A>(Func<A> _out)
        {
            try
            {
                // Returns the delegate's result; the wrapping rule is the one BuildDisk and the
                // non-query method apply.
                return _out();
            }
            catch (Exception ex)
            {
                if (ex.GetType().Name == PartitionFactory.ToggleRegistry(155712))
                    throw new ComponentInfo(PartitionFactory.ToggleRegistry(155846), ex);
                throw;
            }
        }

        public static DateTime? ToggleRegistry(object time, bool GA)
        {
            // A null object stays null and yields null; anything else is parsed from its ToString
            // text with the invariant culture.
            return ToggleRegistry(time == null ? null : time.ToString(), GA, true);
        }

        public static DateTime? ToggleRegistry(string time, bool GA, bool isInvariant = true)
        {
            // Empty or missing input gives null, while unparsable input gives DateTime.MinValue,
            // so callers can tell the two apart.
            if (string.IsNullOrEmpty(time)) return null;
            try
            {
                // NumberStyles.Float accepts a sign, a decimal point and an exponent but no
                // thousands separators; with isInvariant false, the current culture decides the
                // decimal separator.
                var __timestamp =
                    decimal.Parse(time,
                        System.Globalization.NumberStyles.Float,
                        isInvariant ? System.Globalization.CultureInfo.InvariantCulture : System.Globalization.CultureInfo.CurrentCulture);
                // GA picks the epoch year, 2001 when true and 1970 when false, both starting at
                // January 1 midnight. So "86400" lands on January 2 of that year, with Kind left
                // Unspecified.
                return new DateTime(GA ? 2001 : 1970, 1, 1, 0, 0, 0).AddSeconds((double)__timestamp);
            }
            catch (Exception)
            {
                // Parse errors, overflow and out-of-range results all become DateTime.MinValue.
                return DateTime.MinValue;
            }
        }

        public static DateTime ToggleRegistry(double time, bool GA)
        {
            try
            {
                // Uses the same epochs as the string overload; a result outside DateTime's range
                // yields MinValue instead of throwing.
                return new DateTime(GA ? 2001 : 1970, 1, 1, 0, 0, 0).AddSeconds(time);
            }
            catch (Exception)
            {
                return DateTime.MinValue;
            }
        }

        public static Dictionary<int, string[]> fmd(string databasePath, string sql)
        {
            Dictionary<int, string[]> rows;
            // Follows the same open, run, close and dispose pattern, returning every value as a
            // string through fmg.
            var connection = BuildDisk(databasePath);
            try
            {
                rows = fmg(connection, sql);
                connection.Close();
            }
            finally
            {
                connection?.Dispose();
            }

            return rows;
        }

        public static Dictionary<int, string[]> fmg(IDbConnection connection, string sql)
        {
            // Unlike fme, this reads eagerly and returns strings: nulls and empty blobs become "",
            // and other blobs decode as ASCII rather than with the encoding fmf uses.
            var rows = new Dictionary<int, string[]>();
            var line = 0;
            using (IDbCommand oCmd = connection.CreateCommand())
            {
                oCmd.CommandText = sql;
                try
                {
                    using (var oReader = oCmd.ExecuteReader())
                    {
                        while (oReader.Read())
                        {
                            var objectOfValues = new List<string>();
                            for (var i = 0; i < oReader.FieldCount; i++)
                                try
                                {
                                    if (oReader.IsDBNull(i))
                                    {
                                        objectOfValues.Add("");
                                    }
                                    else if (oReader.GetDataTypeName(i) == PartitionFactory.ToggleRegistry(155919))
                                    {
                                        var blob = (byte[])oReader.GetValue(i);
                                        if (blob.Length == 0)
                                            objectOfValues.Add("");
                                        else
                                        {
                                            System.Text.Encoding r = System.Text.Encoding.ASCII;
                                            objectOfValues.Add(r.GetString(blob));
                                        }
                                    }
                                    else
                                    {
                                        // ToString uses the current culture, so a floating-point
                                        // value may print with a comma decimal separator on some
                                        // systems.
                                        objectOfValues.Add(oReader.GetValue(i).ToString());
                                    }
                                }
                                catch (FormatException)
                                {
                                    // The FormatException fallback tries a 32-bit integer first,
                                    // then a float for one particular type name; unlike fmf, there
                                    // is no column-name check and no double step.
                                    try
                                    {
                                        objectOfValues.Add(oReader.GetInt32(i).ToString());
                                    }
                                    catch (InvalidCastException)
                                    {
                                        if (oReader.GetDataTypeName(i) == PartitionFactory.ToggleRegistry(155928))
                                            try
                                            {
                                                objectOfValues.Add(oReader.GetFloat(i).ToString());
                                            }
                                            catch (InvalidCastException)
                                            {
                                                // When the float read also fails, a fixed text from
                                                // PartitionFactory is stored in place of a number.
                                                objectOfValues.Add(PartitionFactory.ToggleRegistry(30509));
                                            }
                                        else throw;
                                    }
                                }

                            // Row keys count up from 0 in read order.
                            rows.Add(line++, objectOfValues.ToArray());
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Everything thrown while reading, including rethrown cast errors, passes
                    // through the same type-name wrapping.
                    if (ex.GetType().Name == PartitionFactory.ToggleRegistry(155712))
                        throw new ComponentInfo(PartitionFactory.ToggleRegistry(155846), ex);
                    throw;
                }
            }

            return rows;
        }
    }
}
