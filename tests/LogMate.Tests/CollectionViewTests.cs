using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using EVDANOR;
using Foundation;
using Xunit;

namespace LogMate.Tests
{
	/// <summary>
	/// 003_EVDANOR's collection view, as the program uses it: a data source gives sections, items,
	/// cells and headers; the grid and list layouts place them; selection and scrolling go through
	/// the binding to the native collection view (stubs/EVDANOR.Native).
	/// </summary>
	public class CollectionViewTests
	{
		sealed class GridTestCell : EVDANORCollectionViewCell
		{
			public static int Made;
			public GridTestCell (IntPtr handle) : base (handle) { Made++; }
		}

		sealed class GridTestHeader : EVDANORCollectionViewReusableView
		{
			public GridTestHeader (IntPtr handle) : base (handle) { }
			public nint Section;
		}

		sealed class TestDataSource : EVDANORCollectionViewDataSource
		{
			public int [] Items = { 7 };
			public string HeaderKind;

			public override nint NumberOfSectionsInCollectionView (EVDANORCollectionView collectionView) => Items.Length;

			public override nuint numberOfItemsInSection (EVDANORCollectionView collectionView, nint section) => (nuint) Items [(int) section];

			public override EVDANORCollectionViewCell cellForItemAtIndexPath (EVDANORCollectionView collectionView, NSIndexPath indexPath)
				=> collectionView.DequeueReusableCellWithIdentifier ("Cell");

			public override EVDANORCollectionViewReusableView viewForSupplementaryViewOfKind (EVDANORCollectionView collectionView, string kind, nint section)
			{
				if (kind != HeaderKind)
					return null;
				var header = (GridTestHeader) collectionView.DequeueReusableSupplementaryViewOfKind (kind, "Header");
				header.Section = section;
				return header;
			}
		}

		sealed class HeaderHeights : EVDANORCollectionViewGridLayoutDelegate
		{
			public override nfloat heightForHeaderInSection (EVDANORCollectionView collectionView, nint index) => 30;
		}

		sealed class RowHeights : EVDANORCollectionViewListLayoutDelegate
		{
			public override nfloat HeightForRowAtIndexPath (EVDANORCollectionView collectionView, NSIndexPath indexPath) => indexPath.Item == 0 ? 40 : 20;
			public override nfloat HeightForHeaderInSection (EVDANORCollectionView collectionView, nint index) => 10;
		}

		sealed class Watcher : EVDANORCollectionViewDelegate
		{
			public readonly List<string> Told = new List<string> ();
			public override bool shouldSelectItemAtIndexPath (EVDANORCollectionView collectionView, NSIndexPath indexPath) => indexPath.Item != 1;
			public override void didSelectItemAtIndexPath (EVDANORCollectionView collectionView, NSIndexPath indexPath) => Told.Add ("select " + indexPath.Item);
			public override void didDeselectItemAtIndexPath (EVDANORCollectionView collectionView, NSIndexPath indexPath) => Told.Add ("deselect " + indexPath.Item);
			public override void didScrollToItemAtIndexPath (EVDANORCollectionView collectionView, NSIndexPath indexPath) => Told.Add ("scroll " + indexPath.Item);
		}

		static EVDANORCollectionView Grid (TestDataSource dataSource, double width = 350, double height = 400)
		{
			var view = new EVDANORCollectionView { Frame = new CGRect (0, 0, width, height) };
			dataSource.HeaderKind = (string) Constants.EVDANORCollectionViewGridLayoutHeaderKind;
			view.DataSource = dataSource;
			view.CollectionViewLayout = new EVDANORCollectionViewGridLayout {
				Delegate = new HeaderHeights (),
				ItemSize = new CGSize (100.0, 50.0),
				ItemPaddingEnabled = false
			};
			view.RegisterClass (new ObjCRuntime.Class (typeof (GridTestCell)), "Cell");
			view.RegisterClass (new ObjCRuntime.Class (typeof (GridTestHeader)), dataSource.HeaderKind, "Header");
			view.ReloadData ();
			return view;
		}

		static EVDANORCollectionView List (int items, double height, bool sticky = false)
		{
			var view = new EVDANORCollectionView { Frame = new CGRect (0, 0, 300, height) };
			view.DataSource = new TestDataSource { Items = new [] { items } };
			view.CollectionViewLayout = new EVDANORCollectionViewListLayout { Delegate = new RowHeights (), RowHeight = 20, StickyHeaders = sticky };
			view.RegisterClass (new ObjCRuntime.Class (typeof (GridTestCell)), "Cell");
			view.ReloadData ();
			return view;
		}

		static NSIndexPath Path (int item, int section = 0) => NSIndexPath.FromItemSection (item, section);

		static CGRect Rect (double x, double y, double width, double height) => new CGRect (x, y, width, height);

		[Fact]
		public void GridLaysItemsOutInRowsBelowTheHeader ()
		{
			var view = Grid (new TestDataSource ());

			// 350 points hold three 100-point items without padding; the header is 30 tall.
			Assert.Equal (Rect (100, 80, 100, 50), view.RectForItemAtIndexPath (Path (4)));
			Assert.Equal (Rect (0, 130, 100, 50), view.RectForItemAtIndexPath (Path (6)));
			Assert.Equal (Rect (0, 0, 350, 180), view.RectForSection (0));
			Assert.Equal (7, view.VisibleCells.Length);
			foreach (EVDANORCollectionViewCell cell in view.VisibleCells)
				Assert.Equal (view.RectForItemAtIndexPath (view.IndexPathForCell (cell)), cell.Frame);
			Assert.Equal (Path (5), view.IndexPathForItemAtPoint (new CGPoint (250.0, 100.0)));
		}

		[Fact]
		public void ListStacksRowsOfTheDelegatesHeights ()
		{
			var view = List (5, 400);

			Assert.Equal (Rect (0, 10, 300, 40), view.RectForItemAtIndexPath (Path (0)));
			Assert.Equal (Rect (0, 70, 300, 20), view.RectForItemAtIndexPath (Path (2)));
			Assert.Equal (Rect (0, 0, 300, 10), view.RectForSupplementaryViewWithKind ((string) Constants.EVDANORCollectionViewListLayoutHeaderKind, 0));
			Assert.Equal (5, view.IndexPathsForVisibleItems.Length);
		}

		[Fact]
		public void CellsAndHeadersComeFromTheDataSourceAndAreReused ()
		{
			var dataSource = new TestDataSource { Items = new [] { 2, 3 } };
			var view = Grid (dataSource);
			var cell = view.CellForItemAtIndexPath (Path (1, 1));
			var made = GridTestCell.Made;

			Assert.IsType<GridTestCell> (cell);
			Assert.Equal (Path (1, 1), view.IndexPathForCell (cell));
			var header = Assert.IsType<GridTestHeader> (view.SupplementaryViewForKind (dataSource.HeaderKind, "Header", 1));
			Assert.Equal ((nint) 1, header.Section);
			Assert.Equal (Rect (0, 80, 350, 30), view.RectForSupplementaryViewWithKind (dataSource.HeaderKind, 1));

			view.ReloadData ();
			Assert.Equal (5, view.VisibleCells.Length);
			Assert.Equal (made, GridTestCell.Made);
		}

		[Fact]
		public void SelectionKeepsOneItemAndTellsTheDelegate ()
		{
			var view = Grid (new TestDataSource ());
			var watcher = new Watcher ();
			view.Delegate = watcher;

			view.SelectItemAtIndexPath (Path (0), EVDANORCollectionViewScrollPosition.None, false);
			view.SelectItemAtIndexPath (Path (1), EVDANORCollectionViewScrollPosition.None, false);
			Assert.Equal (new NSObject [] { Path (0) }, view.IndexPathsForSelectedItems);

			view.SelectItemAtIndexPath (Path (2), EVDANORCollectionViewScrollPosition.None, false);
			Assert.Equal (new NSObject [] { Path (2) }, view.IndexPathsForSelectedItems);

			view.DeselectAllItems ();
			Assert.Empty (view.IndexPathsForSelectedItems);
			Assert.Equal (new [] { "select 0", "deselect 0", "select 2", "deselect 2" }, watcher.Told);
		}

		[Fact]
		public void ScrollingBringsTheItemIntoViewUnderAStickyHeader ()
		{
			var view = List (40, 100, sticky: true);
			var watcher = new Watcher ();
			view.Delegate = watcher;

			view.ScrollToItemAtIndexPath (Path (30), EVDANORCollectionViewScrollPosition.Top, false);

			// Row 30 starts at 10 + 40 + 29 * 20 = 630: the view now shows 630 to 730.
			var visible = view.IndexPathsForVisibleItems.Cast<NSIndexPath> ().Select (p => (int) p.Item).ToArray ();
			Assert.Equal (new [] { 30, 31, 32, 33, 34 }, visible);
			Assert.Equal ((nfloat) 630, view.RectForSupplementaryViewWithKind ((string) Constants.EVDANORCollectionViewListLayoutHeaderKind, 0).Y);
			Assert.Equal (new [] { "scroll 30" }, watcher.Told);
		}
	}
}
