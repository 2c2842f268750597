using System;
using System.Collections.Generic;
using System.IO;
using Claunia.PropertyList;
using merged;
using Xunit;

namespace LogMate.Tests
{
	public class DockTests
	{
		// The record that a device backup leaves in its folder is read back as that backup's device.
		[Fact]
		public void BackupRecordIsReadAsTheBackupsDevice ()
		{
			var folder = Path.Combine (Path.GetTempPath (), "backup-" + Guid.NewGuid ());
			Directory.CreateDirectory (folder);
			var manifest = new NSDictionary ();
			manifest.Add ("IsEncrypted", false);
			PropertyListParser.SaveAsXml (manifest, new System.IO.FileInfo (Path.Combine (folder, "Manifest.plist")));
			var date = new DateTime (2024, 5, 1, 12, 0, 0, DateTimeKind.Utc);
			FormDictionary.TestBuilder (folder, new FormDictionary.ClientEventArgs {
				childOutput = "Test iPhone", urlInitialized = "iPhone12,1", idHandle = null, userDataHandle = "17.2", managerAvailable = date,
				outputEnabled = new Dictionary<string, object> { { "Unique Identifier", "00008030-001A2B3C4D5E6F70" }, { "Device Name", "replaced" } }
			}, true);

			var backup = new TextFileTree (folder, null);

			Assert.Equal ("Test iPhone", backup.userDataLength);
			Assert.Equal ("iPhone12,1", backup.parentReason);
			Assert.Equal ("17.2", backup.logInstance);
			Assert.Null (backup.queryHandle);
			Assert.Equal ("00008030-001A2B3C4D5E6F70", backup.lineSet);
			Assert.Equal (date, backup.rootAddress.Value.ToUniversalTime ());
		}
	}
}
