using System;
using System.Linq;
using merged;
using Xunit;

namespace LogMate.Tests
{
	/// <summary>
	/// 002_merged, files A to D: the string list data source behind the program's picker tables,
	/// and the filtered list base of the history, recording and appointment lists.
	/// </summary>
	public class MergedADTests
	{
		[Fact]
		public void StringListKeepsDistinctItemsAndDisabledRows ()
		{
			var source = new BitmapTable ();
			int changes = 0;
			source.ItemsChanged += () => changes++;

			source.ToggleRegistry (new [] { "a", "b", "a" });
			Assert.Equal (2, (int) source.GetRowCount (null));
			Assert.Equal ("b", source.GetItem (1));
			// One change per item offered, duplicates included, then one for the whole list.
			Assert.Equal (4, changes);

			source.ToggleRegistry ((nint) 1);
			Assert.False (source.IsRowEnabled (1));
			// Clearing the items keeps the disabled rows for the next list.
			source.ToggleRegistry ();
			Assert.Equal (0, (int) source.GetRowCount (null));
			Assert.False (source.IsRowEnabled (1));
			source.BuildDisk (1);
			Assert.True (source.IsRowEnabled (1));
		}
			sealed class Visit
		{
			public string Title;
			public DateTime Day;
		}

		sealed class VisitList : AspectResolver<Visit, Row>
		{
			protected override Row UncheckQueue (int index, Visit item) => new Row (index, item);
			protected override bool TestBuilder (Row data, string text) => data.Source.Title.ToLower ().Contains (text);
			protected override bool DisposePackage (Row data, DateTime date) => data.Source.Day.Date == date.Date;
		}

		sealed class Row
		{
			public readonly int Index;
			public readonly Visit Source;
			public Row (int index, Visit source) { Index = index; Source = source; }
		}

		[Fact]
		public void FilteredListCombinesTextAndDateFilters ()
		{
			var list = new VisitList ();
			var day = new DateTime (2020, 5, 3);
			list.JoinSelection (new [] {
				new Visit { Title = "News", Day = day },
				new Visit { Title = "Mail", Day = day },
				new Visit { Title = "news again", Day = day.AddDays (1) },
			});
			Assert.Equal (3, list.CloneToolbox.Count);

			list.CloseConfig ("NEWS");
			Assert.Equal (new [] { 0, 2 }, list.CloneToolbox.Select (r => r.Index));
			// The date search keeps the text filter.
			list.SearchToolbar (day);
			Assert.Equal (new [] { 0 }, list.CloneToolbox.Select (r => r.Index));
			// Clearing the text keeps the date filter; SelectFile drops both.
			list.CloseConfig ("");
			Assert.Equal (new [] { 0, 1 }, list.CloneToolbox.Select (r => r.Index));
			list.SelectFile ();
			Assert.Equal (3, list.CloneToolbox.Count);
		}

		[Fact]
		public void WorkQueueHandsEveryItemToItsWorkers ()
		{
			var seen = new System.Collections.Concurrent.ConcurrentBag<int> ();
			using (var done = new System.Threading.CountdownEvent (5)) {
				var queue = new AssemblyQueue<int> (2, "q", (item, worker) => { seen.Add (item); done.Signal (); }, 200);
				for (int i = 0; i < 5; i++)
					queue.SplitCommand (i);
				Assert.True (done.Wait (5000));
			}
			Assert.Equal (new [] { 0, 1, 2, 3, 4 }, seen.OrderBy (x => x));
		}

		[Fact]
		public void LinkToolAnswerNamesTheTargetOrNone ()
		{
			AddinInfo reader = new ns_Xcodeproj.DockingPaneSerializer ();
			var link = reader.IncreaseFile ("/data/target\n\n", "/data/base");
			Assert.Equal ("/data/base", link.urlInitialized.FullName);
			Assert.Equal ("/data/target", link.userDataHandle.FullName);
			// An empty answer means the folder is no link.
			Assert.Null (reader.IncreaseFile ("\n", "/data/base").userDataHandle);
		}
	}
}
