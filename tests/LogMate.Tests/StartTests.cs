using System;
using System.Collections.Generic;
using System.IO;
using merged;
using Xunit;

namespace LogMate.Tests
{
	public class StartTests
	{
		// The bundle folder of the built program: Main reads Settings.plist two levels above MonoBundle.
		static string BundleContents ()
		{
			var root = AppContext.BaseDirectory;
			while (!File.Exists (Path.Combine (root, "LogMate.sln")))
				root = Path.GetDirectoryName (root.TrimEnd (Path.DirectorySeparatorChar));
			return Path.Combine (root, "002_merged", "bin", "LogMate.app", "Contents");
		}

		// Runs the built program as the README's start command does; gives its exit code and output.
		static (int code, string output) RunProgram (int seconds, params string [] arguments) => RunProgramIn (null, seconds, arguments);

		static (int code, string output) RunProgramIn (string folder, int seconds, params string [] arguments)
		{
			var start = new System.Diagnostics.ProcessStartInfo ("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = folder ?? "" };
			start.ArgumentList.Add (Path.Combine (BundleContents (), "MonoBundle", "LogMate.dll"));
			foreach (var argument in arguments)
				start.ArgumentList.Add (argument);
			using (var process = System.Diagnostics.Process.Start (start)) {
				var error = process.StandardError.ReadToEndAsync ();
				var output = process.StandardOutput.ReadToEndAsync ();
				if (!process.WaitForExit (seconds * 1000))
					process.Kill (true);
				process.WaitForExit ();
				return (process.HasExited ? process.ExitCode : -1, output.Result + error.Result);
			}
		}

		[Fact]
		public void ConsoleModeListsItsFiveCommands ()
		{
			// emulatorVector, then the help word and the command word (hidden strings: their keys).
			var (code, output) = RunProgram (60, "emulatorVector", "127029", "26575");

			Assert.Equal (0, code);
			foreach (var command in new [] { "16047", "16429", "16155", "16196", "16221" })
				Assert.Contains (command, output);
		}

		// A working folder holding a backup in Settings.plist's backup location ("Backup"), as iTunes
		// writes one: Info.plist, Manifest.plist, Status.plist, Manifest.db and one stored file.
		static string FolderWithBackup ()
		{
			var folder = Path.Combine (Path.GetTempPath (), "start-" + Guid.NewGuid ());
			var backup = Path.Combine (folder, "Backup", "00008030-001A2B3C4D5E6F70");
			Directory.CreateDirectory (backup);
			var info = new Claunia.PropertyList.NSDictionary ();
			info.Add ("Unique Identifier", "00008030-001A2B3C4D5E6F70");
			info.Add ("Device Name", "Test iPhone");
			info.Add ("Product Version", "16.1");
			info.Add ("Last Backup Date", new Claunia.PropertyList.NSDate (new DateTime (2024, 5, 1, 12, 0, 0, DateTimeKind.Utc)));
			Claunia.PropertyList.PropertyListParser.SaveAsXml (info, new System.IO.FileInfo (Path.Combine (backup, "Info.plist")));
			var manifest = new Claunia.PropertyList.NSDictionary ();
			manifest.Add ("IsEncrypted", false);
			Claunia.PropertyList.PropertyListParser.SaveAsXml (manifest, new System.IO.FileInfo (Path.Combine (backup, "Manifest.plist")));
			var status = new Claunia.PropertyList.NSDictionary ();
			status.Add ("SnapshotState", "finished");
			Claunia.PropertyList.PropertyListParser.SaveAsXml (status, new System.IO.FileInfo (Path.Combine (backup, "Status.plist")));
			var fileID = EmulatorStream.CopyAddin ("HomeDomain", "Library/SMS/sms.db");
			using (var connection = new Microsoft.Data.Sqlite.SqliteConnection ("Data Source=" + Path.Combine (backup, "Manifest.db") + ";Pooling=False")) {
				connection.Open ();
				var command = connection.CreateCommand ();
				command.CommandText = "CREATE TABLE Files (fileID TEXT PRIMARY KEY, domain TEXT, relativePath TEXT, flags INTEGER, file BLOB);" +
					"INSERT INTO Files VALUES ($id, 'HomeDomain', 'Library/SMS/sms.db', 1, NULL)";
				command.Parameters.AddWithValue ("$id", fileID);
				command.ExecuteNonQuery ();
			}
			Directory.CreateDirectory (Path.Combine (backup, fileID.Substring (0, 2)));
			File.WriteAllText (Path.Combine (backup, fileID.Substring (0, 2), fileID), "messages");
			return folder;
		}

		[Fact]
		public void ConsoleModeListsTheFilesOfTheBackupFound ()
		{
			var (code, output) = RunProgramIn (FolderWithBackup (), 60, "emulatorVector", "26575", "16155");

			Assert.Equal (0, code);
			Assert.Contains ("HomeDomain/Library/SMS/sms.db", output);
		}

		[Fact]
		public void ConsoleModeCopiesTheBackupsFilesOut ()
		{
			var folder = FolderWithBackup ();
			var (code, output) = RunProgramIn (folder, 60, "emulatorVector", "26575", "16196");

			Assert.Equal (0, code);
			Assert.Equal ("messages", File.ReadAllText (Path.Combine (folder, "HomeDomain", "Library", "SMS", "sms.db")));
		}

		[Fact]
		public void WindowModeShowsTheMainWindowAndKeepsRunning ()
		{
			var start = new System.Diagnostics.ProcessStartInfo ("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
			start.ArgumentList.Add (Path.Combine (BundleContents (), "MonoBundle", "LogMate.dll"));
			using (var process = System.Diagnostics.Process.Start (start)) {
				var shown = new System.Threading.ManualResetEventSlim ();
				var output = new System.Text.StringBuilder ();
				process.OutputDataReceived += (sender, e) => {
					lock (output)
						output.AppendLine (e.Data);
					if (e.Data == "[window] MainWindow")
						shown.Set ();
				};
				process.ErrorDataReceived += (sender, e) => {
					lock (output)
						output.AppendLine (e.Data);
				};
				process.BeginOutputReadLine ();
				process.BeginErrorReadLine ();
				bool seen = shown.Wait (60000);
				// The run loop ends only when no window is open: the main window keeps it going.
				bool running = !process.HasExited;
				if (running)
					process.Kill (true);
				process.WaitForExit ();
				lock (output) {
					Assert.True (seen, output.ToString ());
					Assert.True (running, output.ToString ());
				}
			}
		}

		[Fact]
		public void SettingsShippedInTheBuildOutputHoldEveryKeyTheSettingsTokenReads ()
		{
			var settings = SolutionDesigner.FormatMenuItem (Path.Combine (BundleContents (), "Resources/Library/LogMate.app/Contents/Settings.plist")) as Dictionary<string, object>;
			// The same lookup Main hands to DialogInvoker: a key missing from the file throws.
			var token = new DialogInvoker (resource => settings [resource].ToString ());

			Assert.False (string.IsNullOrEmpty (token.FormatMenuItem));
			Assert.False (string.IsNullOrEmpty (token.ConnectLine));
			Assert.Single (token.NavigateDisk);
			Assert.True (File.Exists (Path.Combine (BundleContents (), "Resources/libc.dylib")));
			Assert.True (File.Exists (Path.Combine (BundleContents (), "Resources/LibReincubateCore.dylib")));
		}

		[Fact]
		public void BinaryPlistReadsIntoPlainValues ()
		{
			var root = new Claunia.PropertyList.NSDictionary ();
			root.Add ("name", new Claunia.PropertyList.NSString ("LogMate"));
			root.Add ("count", new Claunia.PropertyList.NSNumber (3));
			root.Add ("enabled", new Claunia.PropertyList.NSNumber (true));
			root.Add ("paths", new Claunia.PropertyList.NSArray (new Claunia.PropertyList.NSString ("a"), new Claunia.PropertyList.NSString ("b")));
			var path = Path.Combine (Path.GetTempPath (), "start-" + Guid.NewGuid () + ".plist");
			Claunia.PropertyList.BinaryPropertyListWriter.Write (new System.IO.FileInfo (path), root);
			try {
				var settings = (Dictionary<string, object>)SolutionDesigner.FormatMenuItem (path);

				Assert.Equal ("LogMate", settings ["name"]);
				Assert.Equal (3L, settings ["count"]);
				Assert.Equal (true, settings ["enabled"]);
				Assert.Equal (new List<object> { "a", "b" }, settings ["paths"]);
			} finally {
				File.Delete (path);
			}
		}

		[Fact]
		public void SqliteOpenerHandsBackAnOpenConnection ()
		{
			var path = Path.Combine (Path.GetTempPath (), "start-" + Guid.NewGuid () + ".db");
			using (var connection = ResourceQueue.FormatMenuItem (path)) {
				using (var command = connection.CreateCommand ()) {
					command.CommandText = "CREATE TABLE t (v TEXT); INSERT INTO t VALUES ('x'); SELECT v FROM t";
					Assert.Equal ("x", command.ExecuteScalar ());
				}
			}
			Assert.True (File.Exists (path));
		}
	}
}
