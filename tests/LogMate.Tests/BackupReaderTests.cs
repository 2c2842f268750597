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
			const string fileID = "3d0d7e5fb2ce288813306e4d4636395e047a3d28";
			using (var connection = new Microsoft.Data.Sqlite.SqliteConnection ("Data Source=" + Path.Combine (folder, "Manifest.db") + ";Pooling=False")) {
				connection.Open ();
				var command = connection.CreateCommand ();
				command.CommandText = "CREATE TABLE Files (fileID TEXT PRIMARY KEY, domain TEXT, relativePath TEXT, flags INTEGER, file BLOB);" +
					"INSERT INTO Files VALUES ('" + fileID + "', 'HomeDomain', 'Library/SMS/sms.db', 1, NULL);" +
					"INSERT INTO Files VALUES ('0a1b', 'HomeDomain', 'Library/SMS', 2, NULL);";
				command.ExecuteNonQuery ();
			}
			Directory.CreateDirectory (Path.Combine (folder, "3d"));
			File.WriteAllText (Path.Combine (folder, "3d", fileID), "messages");
			return folder;
		}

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
		}

		[Fact]
		public void FindsAFileByDomainAndPath ()
		{
			var backup = new TextFileTree (MakeBackup (), null);
			backup.ClearOutline (CancellationToken.None);
			Assert.Equal ("messages", File.ReadAllText (backup.FindFile ("HomeDomain", "Library/SMS/sms.db")));
			Assert.Null (backup.FindFile ("HomeDomain", "Library/SMS"));
			Assert.Null (backup.FindFile ("CameraRollDomain", "Library/SMS/sms.db"));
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
