using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using merged;
using Xunit;

namespace LogMate.Tests
{
	// 002_merged, merged/ E to O: property lists and the storage names of backup files.
	public class MergedEOTests
	{
		static Dictionary<string, object> Sample ()
		{
			return new Dictionary<string, object> {
				{ "Product Name", "iPhone" },
				{ "Build", 21L },
				{ "Encrypted", true },
				{ "Apps", new List<object> { "com.example.notes", 3L } },
				{ "Key", new byte[] { 1, 2, 254 } },
			};
		}

		static void AssertSample (object read)
		{
			var values = Assert.IsType<Dictionary<string, object>> (read);
			Assert.Equal ("iPhone", values ["Product Name"]);
			Assert.Equal (21L, values ["Build"]);
			Assert.Equal (true, values ["Encrypted"]);
			Assert.Equal (new List<object> { "com.example.notes", 3L }, Assert.IsType<List<object>> (values ["Apps"]));
			Assert.Equal (new byte[] { 1, 2, 254 }, values ["Key"]);
		}

		[Fact]
		public void PropertyListsWrittenAsBinaryOrXmlReadBackAsTheSameValues ()
		{
			var path = Path.GetTempFileName ();
			try {
				NodeAttribute.BuildDisk (Sample (), path);
				Assert.Equal ("bplist00", Encoding.ASCII.GetString (File.ReadAllBytes (path), 0, 8));
				AssertSample (NodeAttribute.ToggleRegistry (path));

				NodeAttribute.ToggleRegistry (Sample (), path);
				AssertSample (NodeAttribute.ToggleRegistry (path));
			} finally {
				File.Delete (path);
			}
			AssertSample (NodeAttribute.ToggleRegistry (Encoding.UTF8.GetBytes (NodeAttribute.RemoveDomain (Sample ())), 0));
		}

		[Fact]
		public void ABackupStoresAFileUnderTheSha1OfItsDomainAndPath ()
		{
			Assert.Equal ("3d0d7e5fb2ce288813306e4d4636395e047a3d28", EmulatorStream.CopyAddin ("HomeDomain", "Library/SMS/sms.db"));
		}
	}
}
