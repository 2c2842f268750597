using System;
using System.IO;
using System.Text;
using System.Threading;
using Claunia.PropertyList;
using merged;
using Xunit;

namespace LogMate.Tests
{
	public class BackupReaderTests
	{
		// A small backup folder as iTunes writes it: Info.plist, Manifest.plist, Status.plist, Manifest.db and one stored file.
		static string MakeBackup (bool encrypted = false)
		{
			var folder = Path.Combine (Path.GetTempPath (), "backup-" + Guid.NewGuid ());
			Directory.CreateDirectory (folder);
			var info = new NSDictionary ();
			info.Add ("Unique Identifier", "00008030-001A2B3C4D5E6F70");
			info.Add ("Device Name", "Test iPhone");
			info.Add ("Product Version", "16.1");
			info.Add ("Last Backup Date", new NSDate (new DateTime (2024, 5, 1, 12, 0, 0, DateTimeKind.Utc)));
			PropertyListParser.SaveAsXml (info, new System.IO.FileInfo (Path.Combine (folder, "Info.plist")));
			var manifest = new NSDictionary ();
			manifest.Add ("IsEncrypted", encrypted);
			PropertyListParser.SaveAsXml (manifest, new System.IO.FileInfo (Path.Combine (folder, "Manifest.plist")));
			var status = new NSDictionary ();
			status.Add ("IsFullBackup", true);
			status.Add ("SnapshotState", "finished");
			PropertyListParser.SaveAsBinary (status, new System.IO.FileInfo (Path.Combine (folder, "Status.plist")));
			var fileID = Hash ("HomeDomain-Library/SMS/sms.db");
			using (var connection = new Microsoft.Data.Sqlite.SqliteConnection ("Data Source=" + Path.Combine (folder, "Manifest.db") + ";Pooling=False")) {
				connection.Open ();
				var command = connection.CreateCommand ();
				command.CommandText = "CREATE TABLE Files (fileID TEXT PRIMARY KEY, domain TEXT, relativePath TEXT, flags INTEGER, file BLOB);" +
					"INSERT INTO Files VALUES ('" + fileID + "', 'HomeDomain', 'Library/SMS/sms.db', 1, NULL);" +
					"INSERT INTO Files VALUES ('" + Hash ("HomeDomain-Library/SMS") + "', 'HomeDomain', 'Library/SMS', 2, NULL);";
				command.ExecuteNonQuery ();
			}
			Directory.CreateDirectory (Path.Combine (folder, fileID.Substring (0, 2)));
			File.WriteAllText (Path.Combine (folder, fileID.Substring (0, 2), fileID), "messages");
			return folder;
		}

		// A backup stores each file under the SHA-1 of "domain-relativePath".
		static string Hash (string text) => Convert.ToHexString (System.Security.Cryptography.SHA1.HashData (Encoding.UTF8.GetBytes (text))).ToLowerInvariant ();

		[Fact]
		public void OpensABackupFolderAndReadsItsDevice ()
		{
			var folder = MakeBackup ();
			Assert.True (TextFileTree.DisposeMemory (folder));
			Assert.False (TextFileTree.DisposeMemory (Path.GetTempPath ()));
			var backup = new TextFileTree (folder, null);
			Assert.Equal ("00008030-001A2B3C4D5E6F70", backup.lineSet);
			Assert.Equal ("Test iPhone", backup.userDataLength);
			Assert.Equal (16, new Version (backup.logInstance).Major);
			Assert.Equal (new DateTime (2024, 5, 1, 12, 0, 0, DateTimeKind.Utc), backup.rootAddress.Value.ToUniversalTime ());
			Assert.True (backup.lastTimer);
			Assert.False (backup.activeWindow);
			Assert.False (backup.pathToken);
			Assert.False (backup.propStoreDisposed);
			// Read again after a run that left no status: the backup counts as unfinished.
			File.Delete (Path.Combine (folder, "Status.plist"));
			Assert.True (TextFileTree.Sort (backup).propStoreDisposed);
		}

		[Fact]
		public void FindsAndReadsAFileByDomainAndPath ()
		{
			var files = new TextFileTree (MakeBackup (), null).userDataID;
			var id = TextFileTree.JoinCommand ("HomeDomain", "Library/SMS/sms.db", null);
			var file = Assert.IsType<ClientOptions> (files [id]);
			using (var reader = new StreamReader (file.DisableGroup (CancellationToken.None).Result))
				Assert.Equal ("messages", reader.ReadToEnd ());
			Assert.IsType<ActionType> (files [TextFileTree.JoinCommand ("HomeDomain", "Library/SMS", null)]);
			Assert.False (files.UncheckEditor (TextFileTree.JoinCommand ("CameraRollDomain", "Library/SMS/sms.db", null)));
			Assert.Equal (new [] { id }, files.UpdateMethod);
		}

		[Fact]
		public void EncryptedBackupRefusesThePassword ()
		{
			var backup = new TextFileTree (MakeBackup (encrypted: true), null);
			Assert.True (backup.pathToken);
			Assert.Equal (iTunesBackupAPI.iTunesSetPasswordState.IncorrectPassword, backup.IncreaseAssistant ("secret", out var message));
			Assert.NotNull (message);
			Assert.False (backup.syncObjectInstance);
		}

		[Fact]
		public void ABrokenInfoPlistIsReportedAsABadBackup ()
		{
			var folder = MakeBackup ();
			File.WriteAllText (Path.Combine (folder, "Info.plist"), "<plist><dict><key>");
			Assert.Throws<ClientAttribute> (() => new TextFileTree (folder, null));
		}
	}
}
