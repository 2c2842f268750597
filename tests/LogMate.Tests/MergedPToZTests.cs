using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using merged;
using Microsoft.Data.Sqlite;
using Xunit;

namespace LogMate.Tests
{
	/// <summary>
	/// 002_merged's classes from P to Z, as the program uses them.
	/// </summary>
	public class MergedPToZTests
	{
		/// <summary>
		/// The preference store keeps typed values, lists and secrets in its JSON file: a second store
		/// of the same name reads them back, secrets apart from plain values.
		/// </summary>
		[Fact]
		public void PreferencesKeepTypedValuesAndSecretsAcrossStores ()
		{
			string name = "LogMateTests-" + System.Guid.NewGuid ().ToString ("N");
			DeviceInvoker first = new StreamToken (name);
			first.FreeDevice ("folders", new List<string> { "a", "b" });
			first.FreeBitmap ("enabled", true);
			var secret = new System.Security.SecureString ();
			foreach (char c in "pw")
				secret.AppendChar (c);
			Assert.True (first.PublishResource ("account", secret).urlInitialized);

			DeviceInvoker second = new StreamToken (name);
			Assert.Equal (new List<string> { "a", "b" }, second.NavigateDisk ("folders"));
			Assert.True (second.AttachClient ("enabled"));
			Assert.Null (second.AttachClient ("missing"));
			Assert.Equal ("pw", second.JoinCommand ("account").userDataHandle);
			Assert.False (second.QuoteBookmark ("account").urlInitialized);
			Assert.Equal (new[] { "account" }, second.DeleteBitmap ());
			Directory.Delete (Path.Combine (System.Environment.GetFolderPath (System.Environment.SpecialFolder.ApplicationData), name), true);
		}

		/// <summary>
		/// A database opens only through the factory that start-up sets: before it is set the open
		/// fails with the program's own error, after it the connection comes back open.
		/// </summary>
		[Fact]
		public void DatabaseOpensThroughTheFactoryOnceItIsSet ()
		{
			PageSerializer.DisposeOutline (null, null);
			Assert.Throws<ReferenceCollection> (() => PageSerializer.UpdateMethod ("sms.db"));

			string asked = null;
			PageSerializer.DisposeOutline (text => {
				asked = text;
				return new SqliteConnection ("Data Source=:memory:");
			}, message => { });
			using (IDbConnection connection = PageSerializer.UpdateMethod ("sms.db")) {
				Assert.Equal (ConnectionState.Open, connection.State);
				Assert.Contains ("sms.db", asked);
			}
		}

		/// <summary>
		/// The services' settings go to a binary property list and come back as the same values
		/// (integers as long), through the program's one property-list bridge.
		/// </summary>
		[Fact]
		public void ServiceSettingsRoundTripThroughABinaryPropertyList ()
		{
			var converter = new RegistryEventArgs ();
			byte[] data = converter.PublishResource (new Dictionary<string, object> {
				{ "name", "backup" }, { "count", 3 }, { "items", new List<object> { "a", true } }
			});
			Assert.Equal ("bplist00", Encoding.ASCII.GetString (data, 0, 8));

			IDictionary<string, object> values = converter.IncreaseFile (data);
			Assert.Equal ("backup", values ["name"]);
			Assert.Equal (3L, values ["count"]);
			Assert.Equal (new List<object> { "a", true }, values ["items"]);
		}

		/// <summary>
		/// The thread handler's crash dump goes through 001's client into the program's working
		/// folder, and the handler answers with the path of the dump named with the id it was
		/// called back with.
		/// </summary>
		[Fact]
		public void CrashDumpIsWrittenIntoTheWorkingFolder ()
		{
			string path = new StubManager ().UncheckEditor ();

			Assert.NotNull (path);
			Assert.Equal (EditorOptions.CheckPage (), Path.GetDirectoryName (path));
			Assert.Matches ("^desktop-.+-with-.+-dump\\.dmp$", Path.GetFileName (path));
			Assert.Contains ("modules:", File.ReadAllText (path));
		}
	}
}
