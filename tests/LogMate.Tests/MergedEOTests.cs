using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using AppKit;
using CoreGraphics;
using EVDANOR;
using Foundation;
using merged;
using SyvaLor;
using Xunit;

namespace LogMate.Tests
{
	// 002_merged, merged/ E to O: property lists, the storage names of backup files, the overview grid.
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

		// The overview grid's data source, cell and header are the program's internal classes: reached by name.
		static readonly Assembly Program = typeof (OptionsFactory).Assembly;

		static object Call (object target, string type, string member, params object [] args)
		{
			var t = target?.GetType () ?? Program.GetType ("merged." + type);
			var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
			if (t.GetField (member, flags) is FieldInfo field) {
				field.SetValue (target, args [0]);
				return null;
			}
			return t.GetMethod (member, flags).Invoke (target, args);
		}

		// As OverviewTabController's grid: every section header is 30 points tall.
		sealed class HeaderHeights : EVDANORCollectionViewGridLayoutDelegate
		{
			public override nfloat heightForHeaderInSection (EVDANORCollectionView collectionView, nint index) => 30;
		}

		[Fact]
		public void TheOverviewGridShowsACellPerItemAndASectionHeader ()
		{
			var view = new EVDANORCollectionView { Frame = new CGRect (0, 0, 400, 400) };
			var source = (EVDANORCollectionViewDataSource) Activator.CreateInstance (Program.GetType ("merged.ToolboxOptions"));
			string headerKind = (string) Constants.EVDANORCollectionViewGridLayoutHeaderKind;
			view.DataSource = source;
			view.CollectionViewLayout = new EVDANORCollectionViewGridLayout { Delegate = new HeaderHeights (), ItemSize = new CGSize (118.0, 118.0), ItemPaddingEnabled = false };
			view.RegisterClass (new ObjCRuntime.Class (Program.GetType ("merged.StoreService")), (string) Call (null, "PartitionFactory", "ToggleRegistry", 145733));
			view.RegisterClass (new ObjCRuntime.Class (Program.GetType ("merged.StreamStream")), headerKind, (string) Call (null, "PartitionFactory", "ToggleRegistry", 145702));

			Call (source, null, "cmn", new List<string> { "Backup" });
			Call (source, null, "ToggleRegistry", new List<Tuple<FormStream, NSImage>> {
				Tuple.Create<FormStream, NSImage> (new DriveManager ("Photos", "12 items", () => { }), new NSImage ()),
				Tuple.Create<FormStream, NSImage> (new DriveManager ("Notes", "3 items", () => { }, false), new NSImage ()),
			}, 1);
			view.ReloadData ();

			Assert.Equal (2, view.VisibleCells.Length);
			var cell = view.CellForItemAtIndexPath (NSIndexPath.FromItemSection (1, 0));
			Assert.Equal (new CGRect (118, 30, 118, 118), cell.Frame);
			var labels = cell.ContentView.Subviews.OfType<NSTextField> ().ToList ();
			Assert.Contains (labels, l => l is StoreContext && l.StringValue == "Notes" && !l.Enabled);
			Assert.Contains (labels, l => l.StringValue == "3 items");
			var header = view.SupplementaryViewForKind (headerKind, (string) Call (null, "PartitionFactory", "ToggleRegistry", 145702), 0);
			Assert.Equal ("Backup", header.Subviews.OfType<NSTextField> ().Single ().StringValue);
		}
	}
}
