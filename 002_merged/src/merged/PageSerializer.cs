/*
 * Static helpers run SQL through connections made by a factory that DisposeOutline installs.
 * UpdateMethod opens each connection. The string overloads open a connection, call the
 * IDbConnection overload and dispose it. Rows come back as 0-based index to column array:
 * NavigateDisk gives typed values read lazily by FreeDevice, and CloneToolbox gives strings.
 * Driver exceptions whose runtime type name matches a MemoryDesigner resource are rethrown wrapped
 * in ReferenceCollection; any other exception is rethrown unchanged. The schema helpers build
 * their queries from resource fragments around a quote-escaped table name.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Text;
using System.Globalization;
using System.Runtime.Versioning;

namespace merged {
	public static class PageSerializer {
		private static Func<string, IDbConnection> connectionFactory;
		private static Action<string> logger;
		
		/// <summary>
		/// Must run before any query: UpdateMethod throws while the factory is unset, and
		/// QuoteBookmark calls the logger directly.
		/// </summary>
		public static void DisposeOutline (Func<string, IDbConnection> factory, Action<string> log)
		{
			connectionFactory = factory;
			logger = log;
		}
		
		public static void QuoteBookmark (string message)
		{
			logger (message);
		}
		
		private static string EscapeLiteral (string value)
		{
			// Doubles single quotes so the value can sit inside a quoted SQL literal; null stays
			// null.
			return value == null ? null : value.Replace ("'", "''");
		}
		
		public static bool DeleteBitmap (string database, string table, string columnType, string columnName)
		{
			// Only the first column of row 0 is inspected.
			Dictionary<int,object[]> rows = PageSerializer.NavigateDisk (database, MemoryDesigner.PublishResource (148164) + PageSerializer.EscapeLiteral (table) + MemoryDesigner.PublishResource (126447));
			if (!rows.ContainsKey (0)) {
				return false;
			}
			if (rows [0].Length == 0) {
				return false;
			}
			// The match is case-insensitive, because both sides are upper-cased. It is a substring
			// test for the column name, then a resource separator, then the type.
			return rows [0] [0].ToString ().ToUpper ().Contains (columnName.ToUpper () + MemoryDesigner.PublishResource (2564) + columnType.ToUpper ());
		}
		
		public static bool AddDomain (string database, string table, bool allowMany = false)
		{
			using (IDbConnection connection = PageSerializer.UpdateMethod (database)) {
				return PageSerializer.AddDomain (connection, table, allowMany);
			}
		}
		
		public static bool AddDomain (IDbConnection connection, string table, bool allowMany = false)
		{
			if (table.Length == 0) {
				return false;
			}
			Dictionary<int,object[]> rows = PageSerializer.NavigateDisk (connection, MemoryDesigner.PublishResource (148259) + PageSerializer.EscapeLiteral (table) + MemoryDesigner.PublishResource (126447));
			// Zero rows always gives false. More than one row gives true only when allowMany is
			// set; for example, 2 rows with allowMany false return false.
			if (rows.Count != 1) {
				if (allowMany) {
					return rows.Count > 1;
				}
				return false;
			}
			return true;
		}
		
		public static string UncheckEditor (string database, string table)
		{
			string result = null;
			// Every row overwrites result, so the first column of the last row is returned; with
			// no rows the result is null.
			foreach (object[] row in PageSerializer.NavigateDisk (database, MemoryDesigner.PublishResource (148356) + PageSerializer.EscapeLiteral (table) + MemoryDesigner.PublishResource (126447)).Values) {
				result = row [0].ToString ();
			}
			return result;
		}
		
		public static string[] LoadActivity (string database, string table)
		{
			List<string> names = new List<string> ();
			Dictionary<int,object[]> rows = PageSerializer.NavigateDisk (database, MemoryDesigner.PublishResource (148492) + PageSerializer.EscapeLiteral (table) + MemoryDesigner.PublishResource (148529));
			foreach (object[] row in rows.Values) {
				// The name is taken from the second column (index 1) of each row.
				names.Add (row [1].ToString ());
			}
			return names.ToArray ();
		}
		
		public static bool UncheckQueue (string database, string table, string column)
		{
			if (table.Length == 0) {
				return false;
			}
			if (column.Length == 0) {
				return false;
			}
			// The escaped table name fills placeholder {0} of the resource format string.
			string sql = string.Format (MemoryDesigner.PublishResource (148534), PageSerializer.EscapeLiteral (table));
			Dictionary<int,object[]> rows = PageSerializer.NavigateDisk (database, sql);
			foreach (KeyValuePair<int,object[]> row in rows) {
				// Exact, case-sensitive comparison against the second column.
				if (row.Value [1].ToString () == column) {
					return true;
				}
			}
			return false;
		}
		
		public static IDbConnection UpdateMethod (string database)
		{
			if (PageSerializer.connectionFactory == null) {
				// Thrown when DisposeOutline has not supplied a factory.
				throw new ReferenceCollection (MemoryDesigner.PublishResource (148579));
			}
			// The connection string is the database wrapped in a resource prefix and suffix. If
			// the factory returns null, null is returned without opening anything.
			IDbConnection connection = PageSerializer.connectionFactory (MemoryDesigner.PublishResource (148634) + database + MemoryDesigner.PublishResource (148659));
			if (connection != null) {
				try {
					// The caller owns the opened connection and must dispose it; the string
					// overloads here do so with using.
					connection.Open ();
				} catch (Exception ex) {
					if (ex.GetType ().Name == MemoryDesigner.PublishResource (148728)) {
						throw new ReferenceCollection (MemoryDesigner.PublishResource (148759), ex);
					} else {
						throw;
					}
				}
			}
			return connection;
		}
		
		public static int TestBuilder (string database, string sql)
		{
			int affected;
			using (IDbConnection connection = PageSerializer.UpdateMethod (database)) {
				affected = PageSerializer.TestBuilder (connection, sql);
				connection.Close ();
			}
			return affected;
		}
		
		public static int TestBuilder (IDbConnection connection, string sql)
		{
			int affected = 0;
			using (IDbCommand command = connection.CreateCommand ()) {
				command.CommandText = sql;
				try {
					// Returns the driver's affected-row count.
					affected = command.ExecuteNonQuery ();
				} catch (Exception ex) {
					if (ex.GetType ().Name == MemoryDesigner.PublishResource (148728)) {
						throw new ReferenceCollection (MemoryDesigner.PublishResource (148862), ex);
					} else {
						throw;
					}
				}
			}
			return affected;
		}
		
		public static byte[] DisposePackage (this string text)
		{
			if (text == null) {
				return null;
			}
			// The text is encoded with a named encoding taken from MemoryDesigner, the same one
			// FreeDevice uses to decode byte columns.
			return Encoding.GetEncoding (MemoryDesigner.PublishResource (16608)).GetBytes (text);
		}
		
		public static Dictionary<int,object[]> NavigateDisk (string database, string sql)
		{
			Dictionary<int,object[]> rows;
			using (IDbConnection connection = PageSerializer.UpdateMethod (database)) {
				rows = PageSerializer.NavigateDisk (connection, sql);
				connection.Close ();
			}
			return rows;
		}
		
		public static Dictionary<int,object[]> NavigateDisk (IDbConnection connection, string sql)
		{
			Func<KeyValuePair<int,object[]>,int> keySelector = delegate(KeyValuePair<int,object[]> arg)
			{
				return arg.Key;
			};
			IEnumerable<KeyValuePair<int,object[]>> rows = PageSerializer.FreeDevice (connection, sql);
			// ToDictionary enumerates FreeDevice to the end, so its reader and command are
			// disposed before this returns. That lets the string overload close the connection
			// safely.
			return Enumerable.ToDictionary<KeyValuePair<int,object[]>,int,object[]> (rows, keySelector, delegate(KeyValuePair<int,object[]> arg)
			{
				return arg.Value;
			});
		}
		
		/// <summary>
		/// This is an iterator, so nothing executes until it is enumerated, and the connection must
		/// stay open until enumeration finishes. Each reader call runs through InvokeWrapped so
		/// that matching exceptions are wrapped.
		/// </summary>
		public static IEnumerable<KeyValuePair<int,object[]>> FreeDevice (IDbConnection connection, string sql)
		{
			int index = 0;
			using (IDbCommand command = connection.CreateCommand ()) {
				command.CommandText = sql;
				IDataReader reader = null;
				// The lambda must return a value, so it assigns the captured reader and returns
				// it.
				PageSerializer.InvokeWrapped<IDataReader> (() => reader = command.ExecuteReader ());
				using (reader) {
					while (PageSerializer.InvokeWrapped<bool> (() => reader.Read ())) {
						List<object> values = new List<object> ();
						PageSerializer.InvokeWrapped<bool> (() => {
							for (int i = 0; i < reader.FieldCount; i++) {
								try {
									// NULL columns become null entries, so each row array keeps
									// one slot per field in ordinal order.
									if (reader.IsDBNull (i)) {
										values.Add (null);
										continue;
									}
									// Fields whose driver type name matches the resource are read
									// as bytes and decoded to a string.
									if (reader.GetDataTypeName (i) == MemoryDesigner.PublishResource (148935)) {
										byte[] bytes = (byte[])reader.GetValue (i);
										values.Add (Encoding.GetEncoding (MemoryDesigner.PublishResource (16608)).GetString (bytes));
									} else {
										values.Add (reader.GetValue (i));
									}
								} catch (FormatException) {
									try {
										values.Add (reader.GetInt32 (i));
									} catch (InvalidCastException) {
										if (reader.GetDataTypeName (i) == MemoryDesigner.PublishResource (148944)) {
											string fieldName = reader.GetName (i);
											// Two field names are read as float; other fields of
											// that type are read as double, or as 0 if that also
											// fails.
											if (fieldName == MemoryDesigner.PublishResource (148963) || fieldName == MemoryDesigner.PublishResource (148988)) {
												values.Add (reader.GetFloat (i));
											} else {
												try {
													values.Add (reader.GetDouble (i));
												} catch {
													values.Add (0);
												}
											}
										} else {
											// Rethrows the InvalidCastException for any other
											// driver type.
											throw;
										}
									}
								}
							}
							return true;
						});
						// Keys start at 0 and rise by one per row.
						yield return new KeyValuePair<int,object[]> (index++, values.ToArray ());
					}
				}
			}
		}
		
		private static A InvokeWrapped<A> (Func<A> action)
		{
			A result;
			try {
				result = action ();
			} catch (Exception ex) {
				if (ex.GetType ().Name == MemoryDesigner.PublishResource (148728)) {
					throw new ReferenceCollection (MemoryDesigner.PublishResource (148862), ex);
				} else {
					throw;
				}
			}
			return result;
		}
		
		public static DateTime? AttachClient (object value, bool sinceReferenceDate)
		{
			// A null value yields null; anything else is parsed through its ToString with the
			// invariant culture.
			return PageSerializer.AttachClient (value == null ? null : value.ToString (), sinceReferenceDate, true);
		}
		
		public static DateTime? AttachClient (string value, bool sinceReferenceDate, bool invariant = true)
		{
			DateTime? result;
			if (string.IsNullOrEmpty (value)) {
				result = null;
			} else {
				try {
					// The value is read as decimal seconds, which may be fractional and may have
					// trailing white space.
					decimal seconds = decimal.Parse (value, NumberStyles.Float | NumberStyles.AllowTrailingWhite, invariant ? CultureInfo.InvariantCulture : CultureInfo.CurrentCulture);
					DateTime epoch = new DateTime (sinceReferenceDate ? 2001 : 1970, 1, 1, 0, 0, 0);
					// Example: "86400" with sinceReferenceDate false gives 1970-01-02 00:00:00.
					// The result has an unspecified DateTimeKind.
					result = new DateTime? (epoch.AddSeconds ((double)((decimal)seconds)));
				} catch (Exception) {
					// A parse failure or out-of-range result gives DateTime.MinValue, not null;
					// only null or empty input gives null.
					result = DateTime.MinValue;
				}
			}
			return result;
		}
		
		public static DateTime AttachClient (double seconds, bool sinceReferenceDate)
		{
			DateTime result;
			try {
				int year;
				if (sinceReferenceDate) {
					year = 2001;
				} else {
					year = 1970;
				}
				DateTime epoch = new DateTime (year, 1, 1, 0, 0, 0);
				// Example: 0 with sinceReferenceDate true gives 2001-01-01; an overflow falls back
				// to DateTime.MinValue.
				result = epoch.AddSeconds (seconds);
			} catch (Exception) {
				result = DateTime.MinValue;
			}
			return result;
		}
		
		public static Dictionary<int,string[]> CloneToolbox (string database, string sql)
		{
			Dictionary<int,string[]> rows;
			using (IDbConnection connection = PageSerializer.UpdateMethod (database)) {
				rows = PageSerializer.CloneToolbox (connection, sql);
				connection.Close ();
			}
			return rows;
		}
		
		/// <summary>
		/// This is the eager string counterpart of FreeDevice. It differs in its conversions: NULL
		/// becomes "", byte columns are decoded as ASCII, and values are formatted with the current
		/// culture.
		/// </summary>
		public static Dictionary<int,string[]> CloneToolbox (IDbConnection connection, string sql)
		{
			int index = 0;
			Dictionary<int,string[]> rows = new Dictionary<int,string[]> ();
			using (IDbCommand command = connection.CreateCommand ()) {
				command.CommandText = sql;
				try {
					using (IDataReader reader = command.ExecuteReader ()) {
						while (reader.Read ()) {
							List<string> values = new List<string> ();
							for (int n = 0; n < reader.FieldCount; n++) {
								try {
								    if (reader.IsDBNull(n))
								    {
								    	values.Add("");
								    	continue;
								    }
									if (reader.GetDataTypeName (n) == MemoryDesigner.PublishResource (148935)) {
										byte[] bytes = (byte[])reader.GetValue (n);
										if (bytes.Length == 0) {
											values.Add ("");
										} else {
											Encoding encoding = Encoding.ASCII;
											values.Add (encoding.GetString (bytes));
										}
									} else {
										values.Add (reader.GetValue (n).ToString ());
									}
								} catch (FormatException) {
									try {
										values.Add (reader.GetInt32 (n).ToString ());
									} catch (InvalidCastException) {
										if (reader.GetDataTypeName (n) == MemoryDesigner.PublishResource (148944)) {
											try {
												values.Add (reader.GetFloat (n).ToString ());
											} catch (InvalidCastException) {
												// A resource string stands in when the float read
												// also fails.
												values.Add (MemoryDesigner.PublishResource (31923));
											}
										} else {
											throw;
										}
									}
								}
							}
							rows.Add (index++, values.ToArray ());
						}
					}
				} catch (Exception ex) {
					if (ex.GetType ().Name == MemoryDesigner.PublishResource (148728)) {
						throw new ReferenceCollection (MemoryDesigner.PublishResource (148862), ex);
					} else {
						throw;
					}
				}
			}
			return rows;
		}
	}
}
