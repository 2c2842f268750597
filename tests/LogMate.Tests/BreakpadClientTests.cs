using System;
using System.Diagnostics;
using System.IO;
using BreakpadClientSharp;
using Xunit;

namespace LogMate.Tests
{
	public class BreakpadClientTests
	{
		static string NewFolder ()
		{
			var folder = Path.Combine (Path.GetTempPath (), "breakpad-" + Guid.NewGuid ());
			Directory.CreateDirectory (folder);
			return folder;
		}

		// Runs tests/CrashChild with a mode; returns its exit code and what it printed (the ids it was called back with).
		static (int exit, string output) RunChild (string mode, string folder)
		{
			var info = new ProcessStartInfo ("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = folder };
			info.ArgumentList.Add (Path.Combine (AppContext.BaseDirectory, "CrashChild.dll"));
			info.ArgumentList.Add (mode);
			info.ArgumentList.Add (folder);
			using (var child = Process.Start (info)) {
				var error = child.StandardError.ReadToEndAsync ();
				var output = child.StandardOutput.ReadToEnd ();
				child.WaitForExit ();
				error.Wait ();
				return (child.ExitCode, output.Trim ());
			}
		}

		[Fact]
		public void DumpWritesAFileAndCallsBackWithItsId ()
		{
			var folder = NewFolder ();
			string id = null;
			new BreakpadClient ().Dump (folder, s => id = s);
			Assert.NotNull (id);
			var file = Assert.Single (Directory.GetFiles (folder, "desktop-*with-*-dump.dmp"));
			Assert.Contains (id, Path.GetFileName (file));
			Assert.Contains ("modules:", File.ReadAllText (file));
		}

		[Theory]
		[InlineData ("crash")]
		[InlineData ("thread")]
		public void CrashTriggerDumpsBeforeTheProcessDies (string mode)
		{
			var folder = NewFolder ();
			var (exit, id) = RunChild (mode, folder);
			Assert.NotEqual (0, exit);
			Assert.True (Guid.TryParse (id, out _), id);
			var file = Assert.Single (Directory.GetFiles (folder, "desktop-*with-*-dump.dmp"));
			Assert.Contains (id, Path.GetFileName (file));
		}

		[Fact]
		public void FinalisedClientWritesNoDumpOnACrash ()
		{
			var folder = NewFolder ();
			var (exit, output) = RunChild ("finalise", folder);
			Assert.NotEqual (0, exit);
			Assert.Equal ("", output);
			Assert.Empty (Directory.GetFiles (folder, "*.dmp"));
		}
	}
}
