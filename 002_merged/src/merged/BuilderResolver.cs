/*
 * Runs SQL text on IDbConnection objects made by a factory that must be registered first, and
 * returns the results as row-indexed dictionaries, yes/no checks or single values. Each overload
 * that takes a path or connection string opens a connection through SplitCommand, passes it to the
 * overload that takes a connection, and disposes it in a finally block. Rows are read by ehy,
 * which yields each row lazily with an index and its column values; ehx collects those rows. ehz
 * is a separate reader that turns every value into a string. Provider exceptions whose runtime
 * type name matches one stored name are rethrown as ReferenceCollection, with the original kept as
 * the inner exception.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;

namespace merged {
  public static class BuilderResolver {
    /// <summary>
    /// Factory stored by ResolveTextFile(Func) and used by every method that opens a connection;
    /// SplitCommand throws until it is set. It is static, so one registration serves all callers,
    /// and a later registration replaces it.
    /// </summary>
    static Func<String, IDbConnection> nextLine;

    /**
   * Sets up a method for creating a connection object for executing SQL commands.
   */
    public static void ResolveTextFile(Func<String, IDbConnection> createCommand)
    {
      nextLine = createCommand;
    }

    /**
   * Determines whether the definition of the given table contains the given column text.
   */
    public static Boolean ResolveTextFile(String path, String tableName, String toBeFound, String columnName)
    {
      Dictionary<int, object[]> result = ehv(path, MenuScope.ResolveTextFile(115772) + tableName + MenuScope.ResolveTextFile(115867));
      // Only the first column of row 0 is examined; no row, or a row with no columns, counts as
      // not found.
      if (!result.ContainsKey(0))
      {
        return false;
      }
      if (result[0].Length == 0)
      {
        return false;
      }
      // The comparison ignores case because both sides are upper-cased. The definition text must
      // contain the column name, then a fixed stored fragment, then toBeFound, in that order.
      return result[0][0].ToString().ToUpper().Contains(columnName.ToUpper() + MenuScope.ResolveTextFile(2250) + toBeFound.ToUpper());
    }

    /**
   * Determines whether the given database contains the given table.
   */
    public static Boolean ResolveTextFile(String connectionString, String tableName, Boolean assert = false)
    {
      IDbConnection connection = SplitCommand(connectionString);
      try {
      return ResolveTextFile(connection, tableName, assert);
    } finally { if (connection != null) { connection.Dispose(); } }
    }

    /**
   * Determines whether the given database contains the given table.
   */
    public static Boolean ResolveTextFile(IDbConnection connection, String tableName, Boolean assert = false)
    {
      if (tableName.Length == 0)
      {
        return false;
      }
      Dictionary<int, Object[]> result = ehx(connection, MenuScope.ResolveTextFile(115870) + tableName + MenuScope.ResolveTextFile(115867));
      // With assert false, only exactly one row counts as found. With assert true, two or more
      // rows also return true. Zero rows returns false either way.
      if (result.Count != 1)
      {
        if (assert)
        {
          return result.Count > 1;
        }
        return false;
      }
      return true;
    }

    /**
   * Attempts to get an SQLite value at a specified path and database.
   */
    public static String ResolveTextFile(String connectionString, String command)
    {
      String result = null;
      // Every row overwrites result, so the first column of the last row is returned; with no rows
      // the result is null.
      foreach (Object[] success in ehv(connectionString, MenuScope.ResolveTextFile(115967) + command + MenuScope.ResolveTextFile(115867)).Values)
      {
        result = success[0].ToString();
      }
      return result;
    }

    /**
   * Attempts to get all values for a certain column in a certain table
   */
    public static String[] eht(String path, String table)
    {
      List<String> s = new List<String>();
      foreach (Object[] row in ehv(path, MenuScope.ResolveTextFile(116103) + table + MenuScope.ResolveTextFile(116140)).Values)
      {
        // Takes the second column (index 1) of each row, so a row with fewer than two columns
        // throws IndexOutOfRangeException.
        s.Add(row[1].ToString());
      }
      return s.ToArray();
    }

    /**
   * Given a database, checks for a record in a table whose second column equals the given value
   */
    public static Boolean ResolveTextFile(String path, String tableName, String value)
    {
      if (tableName.Length == 0)
      {
        return false;
      }
      if (value.Length == 0)
      {
        return false;
      }
      // tableName fills the {0} placeholder of a stored format string.
      String command = String.Format(MenuScope.ResolveTextFile(116145), tableName);
      foreach (KeyValuePair<int, Object[]> row in ehv(path, command))
      {
        // The match must be exact and case-sensitive, and the loop stops at the first matching
        // row.
        if (row.Value[1].ToString() == value)
        {
          return true;
        }
      }
      return false;
    }

    /**
   * Creates an IDbConnection object.
   */
    public static IDbConnection SplitCommand(String connectionString)
    {
      // Without a registered factory no connection can be created, so this throws before the
      // connection string is used.
      if (nextLine == null)
      {
        throw new ReferenceCollection(MenuScope.ResolveTextFile(116190));
      }

      // The factory receives connectionString placed between two stored fragments, not the raw
      // string.
      IDbConnection connection = nextLine(MenuScope.ResolveTextFile(116245) + connectionString + MenuScope.ResolveTextFile(116270));

      // A null from the factory is returned as is, without being opened.
      if (connection != null)
      {
        try {
        connection.Open();
      } catch (Exception applicationInfoException) {
        // Exceptions are matched by runtime type name rather than by type, so no compile-time
        // reference to the provider's exception type is needed. A matching exception is wrapped,
        // and any other is rethrown with its stack intact.
        if (applicationInfoException.GetType().Name == MenuScope.ResolveTextFile(116339))
        {
          throw new ReferenceCollection(MenuScope.ResolveTextFile(116370), applicationInfoException);
        }
        throw;
      }
      }

      return connection;
    }

    /**
   * Performs non-query SQLite commands.
   */
    public static int ehu(String connectionString, String command)
    {
      int changes;
      IDbConnection connection = SplitCommand(connectionString);
      try {
      changes = ResolveTextFile(connection, command);
      // Close runs only when the command succeeds; when it throws, Dispose in the finally releases
      // the connection on its own.
      connection.Close();
    } finally { if (connection != null) { connection.Dispose(); } }
      return changes;
    }

    /**
   * Performs non-query SQLite commands.
   */
    public static int ResolveTextFile(IDbConnection connection, String command)
    {
      int result = 0;
      using (IDbCommand dbCmd = connection.CreateCommand()) {
        dbCmd.CommandText = command;
        try {
        // Returns the affected-row count reported by the provider.
        result = dbCmd.ExecuteNonQuery();
      } catch (Exception applicationInfoException) {
        if (applicationInfoException.GetType().Name == MenuScope.ResolveTextFile(116339))
        {
          throw new ReferenceCollection(MenuScope.ResolveTextFile(116473), applicationInfoException);
        }
        throw;
      }
      }
      return result;
    }

    /**
   * Returns the bytes of the string in the configured encoding.
   */
    public static Byte[] ResolveTextFile(this String value)
    {
      // A null input yields null rather than reaching GetBytes.
      if (value == null)
      {
        return null;
      }
      // The encoding is looked up by name on each call. ehy decodes matching blob columns with the
      // same name, so bytes written through this method read back as the same text.
      return Encoding.GetEncoding(MenuScope.ResolveTextFile(11295)).GetBytes(value);
    }

    /**
   * Retrieves SQLite results as an enumerable.
   */
    public static Dictionary<int, Object[]> ehv(String connectionString, String command)
    {
      Dictionary<int, Object[]> result;
      IDbConnection connection = SplitCommand(connectionString);
      try {
      result = ehx(connection, command);
      connection.Close();
    } finally { if (connection != null) { connection.Dispose(); } }
      return result;
    }

    /**
   * Retrieves SQLite results as an enumerable.
   */
    public static Dictionary<int, Object[]> ehx(IDbConnection connection, String command)
    {
      // ToDictionary drains the lazy ehy sequence completely, which must happen while the
      // connection is open; ehv closes the connection only after this returns.
      return ehy(connection, command).ToDictionary(p => p.Key, p => p.Value);
    }

    /**
   * Retrieves SQLite results as an enumerable.
   */
    public static IEnumerable<KeyValuePair<int, Object[]>> ehy(IDbConnection connection, String command)
    {
      // This is an iterator, so nothing runs, not even command creation, until the caller
      // enumerates. The command and reader are disposed when enumeration finishes or the
      // enumerator is disposed, so the connection must stay open for the whole enumeration.
      using (IDbCommand dbCmd = connection.CreateCommand()) {
        dbCmd.CommandText = command;
        // Each reader step is wrapped so provider errors surface as ReferenceCollection, with the same
        // translation as non-query commands.
        using (IDataReader reader = ResolveTextFile(() => dbCmd.ExecuteReader())) {
          // Row counter starting at 0; it becomes the row's key, so keys run 0, 1, 2 in read
          // order.
          int index = 0;
          while (ResolveTextFile(() => reader.Read())) {
            List<Object> rowItems = new List<Object>();
            // The lambda returns true only so the loop fits the generic Func<A> wrapper and gets
            // the same exception translation.
            ResolveTextFile(() => {
              for (int i = 0; i < reader.FieldCount; i++) {
                try {
                  // NULL columns become null here, whereas ehz turns them into empty strings.
                  if (reader.IsDBNull(i)) {
                    rowItems.Add(null);
                    continue;
                  }
                  // Columns whose declared type name matches one stored name are read as bytes and
                  // decoded with the configured encoding.
                  if (reader.GetDataTypeName(i) == MenuScope.ResolveTextFile(116546)) {
                    Byte[] bytes = (Byte[])(reader.GetValue(i));
                    rowItems.Add(Encoding.GetEncoding(MenuScope.ResolveTextFile(11295)).GetString(bytes));
                  }
                  else {
                    rowItems.Add(reader.GetValue(i));
                  }
                }
                catch (FormatException) {
                  try {
                    rowItems.Add(reader.GetInt32(i));
                  }
                  catch (InvalidCastException) {
                    if (reader.GetDataTypeName(i) == MenuScope.ResolveTextFile(116555)) {
                      String ordinalName = reader.GetName(i);
                      // Two particular column names are read as float and all others as double. If
                      // the double read fails, the boxed integer 0 is stored instead.
                      if (ordinalName == MenuScope.ResolveTextFile(116574) || ordinalName == MenuScope.ResolveTextFile(116599)) {
                        rowItems.Add(reader.GetFloat(i));
                      }
                      else {
                        try {
                          rowItems.Add(reader.GetDouble(i));
                        }
                        catch {
                          rowItems.Add(0);
                        }
                      }
                    }
                    else {
                      // For any other column type the InvalidCastException propagates, and the
                      // wrapper rethrows it unchanged unless its type name matches.
                      throw;
                    }
                  }
                }
              }
              return true;
            });
            // Each row is handed to the caller as soon as it is read, before the next Read call.
            yield return new KeyValuePair<int, Object[]>(index++, rowItems.ToArray());
          }
        }
      }
    }

    /// <summary>
    /// Runs f and rethrows provider errors of the matching type name as ReferenceCollection, keeping the
    /// original as the inner exception.
    /// </summary>
    static A ResolveTextFile<A>(Func<A> f) {
      try {
        return f();
      }
      catch (Exception applicationInfoException) {
        if (applicationInfoException.GetType().Name == MenuScope.ResolveTextFile(116339))
        {
          throw new ReferenceCollection(MenuScope.ResolveTextFile(116473), applicationInfoException);
        }
        throw;
      }
    }

    public static DateTime? ResolveTextFile(Object value, Boolean hasOffset) {
      // A non-null value is converted to text and parsed with the default ignoreFormat of true, so
      // the invariant culture applies.
      return ResolveTextFile(value == null ? null : value.ToString(), hasOffset);
    }

    public static DateTime? ResolveTextFile(String value, Boolean hasOffset, Boolean ignoreFormat = true) {
      // Null or empty input returns null, while unparsable input returns DateTime.MinValue, so
      // callers can tell a missing value from a bad one.
      if (String.IsNullOrEmpty(value)) {
        return null;
      }
      try {
        // Accepts a sign, a decimal point, an exponent and surrounding whitespace, but not
        // thousands separators. The invariant culture fixes '.' as the decimal point; the current
        // culture is used only when ignoreFormat is false.
        Decimal result = Decimal.Parse(value, NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent | NumberStyles.AllowLeadingSign | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite, ignoreFormat ? CultureInfo.InvariantCulture : CultureInfo.CurrentCulture);
        // hasOffset picks the later of the two base years. The value counts seconds from that
        // base; for example, 86400 adds exactly one day.
        DateTime dateTime = new DateTime(hasOffset ? 2001 : 1970, 1, 1, 0, 0, 0);
        return dateTime.AddSeconds((Double)result);
      } catch (Exception e) {
        // Parse failures and AddSeconds results outside the DateTime range both end here.
        return DateTime.MinValue;
      }
    }

    public static DateTime ResolveTextFile(Double value, Boolean hasOffset) {
      try {
        // Uses the same base-year rule for numeric input, and an out-of-range result also gives
        // DateTime.MinValue.
        DateTime dateTime = new DateTime(hasOffset ? 2001 : 1970, 1, 1, 0, 0, 0);
        return dateTime.AddSeconds(value);
      } catch (Exception e) {
        return DateTime.MinValue;
      }
    }

    /**
   * Attempts to get SQLite results as an array of arrays.
   */
    public static Dictionary<int, String[]> ehw(String connectionString, String command)
    {
      Dictionary<int, String[]> result;
      IDbConnection connection = SplitCommand(connectionString);
      try {
      result = ehz(connection, command);
      connection.Close();
    } finally { if (connection != null) { connection.Dispose(); } }
      return result;
    }

    /**
   * Attempts to get SQLite results as an array of strings.
   */
    public static Dictionary<int, String[]> ehz(IDbConnection connection, String command)
    {
      // Unlike ehy, this reads every row eagerly before returning, and one outer catch translates
      // errors from any reading step.
      Dictionary<int, String[]> result = new Dictionary<int, String[]>();
      int iterationIndex = 0;
      using (IDbCommand dbCmd = connection.CreateCommand())
      {
        dbCmd.CommandText = command;
        try {
        using (IDataReader reader = dbCmd.ExecuteReader())
        {
          while (reader.Read())
          {
            List<String> rowItems = new List<String>();
            for (int i = 0; i < reader.FieldCount; i++)
            {
              try {
                if (reader.IsDBNull(i))
                {
                  // Both NULL columns and empty blobs become "", so the two cannot be told apart
                  // in the result.
                  rowItems.Add("");
                  continue;
                }
                if (reader.GetDataTypeName(i) == MenuScope.ResolveTextFile(116546))
                {
                  Byte[] bytes = (Byte[])(reader.GetValue(i));
                  if (bytes.Length == 0)
                  {
                    rowItems.Add("");
                  }
                  else
                  {
                    // Blobs are decoded as ASCII here, not with the configured encoding used by
                    // ehy, so the two readers can return different text for bytes above 127.
                    Encoding encoding = Encoding.ASCII;
                    rowItems.Add(encoding.GetString(bytes));
                  }
                }
                else
                {
                  rowItems.Add(reader.GetValue(i).ToString());
                }
              } catch (FormatException) {
                try {
                  // Follows the same fallback order as ehy, but produces strings: integer first,
                  // then float, then a stored fallback string when the float read also fails.
                  rowItems.Add(reader.GetInt32(i).ToString());
                } catch (InvalidCastException) {
                  if (reader.GetDataTypeName(i) == MenuScope.ResolveTextFile(116555))
                  {
                    try {
                      rowItems.Add(reader.GetFloat(i).ToString());
                    } catch (InvalidCastException) {
                      rowItems.Add(MenuScope.ResolveTextFile(24028));
                    }
                  }
                  else {
                    throw;
                  }
                }
              }
            }
            result.Add(iterationIndex++, rowItems.ToArray());
          }
        }
      } catch (Exception applicationInfoException) {
        // Applies the same type-name translation as the other methods, with the message used for
        // query failures.
        if (applicationInfoException.GetType().Name == MenuScope.ResolveTextFile(116339))
        {
          throw new ReferenceCollection(MenuScope.ResolveTextFile(116473), applicationInfoException);
        }
        throw;
      }
      }
      return result;
    }
  }
}
