// Stand-in for the native collection view ValleLio (an EVDANORScrollView): it asks its data source for
// sections, items, cells and header and footer views, places them where its layout says, keeps the
// ones in view, reuses the ones that leave it, and keeps the selection, telling its delegate of
// selection changes, scrolls and clicks.
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace EVDANOR.Native
{
	[NativeClass ("ValleLio")]
	public class ValleLio : EVDANORScrollView
	{
		// The kinds of the layouts' headers and footers, exported by the library.
		[Field ("ValleLioGridLayoutHeaderKind")] public static readonly string GridLayoutHeaderKind = "ValleLioGridLayoutHeaderKind";
		[Field ("ValleLioGridLayoutFooterKind")] public static readonly string GridLayoutFooterKind = "ValleLioGridLayoutFooterKind";
		[Field ("ValleLioListLayoutHeaderKind")] public static readonly string ListLayoutHeaderKind = "ValleLioListLayoutHeaderKind";
		[Field ("ValleLioListLayoutFooterKind")] public static readonly string ListLayoutFooterKind = "ValleLioListLayoutFooterKind";

		IntPtr layout;
		IntPtr dataSource;
		int [] counts;
		bool needsLayout = true;
		bool laying;
		CGRect laidOut;

		readonly Dictionary<string, IntPtr> cellClasses = new Dictionary<string, IntPtr> ();
		readonly Dictionary<(string, string), IntPtr> viewClasses = new Dictionary<(string, string), IntPtr> ();
		readonly Dictionary<string, Stack<IntPtr>> reusable = new Dictionary<string, Stack<IntPtr>> ();
		readonly SortedDictionary<(long, long), IntPtr> cells = new SortedDictionary<(long, long), IntPtr> ();
		readonly Dictionary<(string, long), IntPtr> views = new Dictionary<(string, long), IntPtr> ();
		readonly SortedSet<(long, long)> selected = new SortedSet<(long, long)> ();

		public IntPtr Delegate { [Export ("delegate")] get; [Export ("setDelegate:")] set; }

		public bool AllowsSelection { [Export ("allowsSelection")] get; [Export ("setAllowsSelection:")] set; } = true;

		public bool AllowsEmptySelection { [Export ("allowsEmptySelection")] get; [Export ("setAllowsEmptySelection:")] set; } = true;

		public bool AnimatesSelection { [Export ("animatesSelection")] get; [Export ("setAnimatesSelection:")] set; }

		public bool DrawsBackground { [Export ("drawsBackground")] get; [Export ("setDrawsBackground:")] set; } = true;

		public NSObject BackgroundColor { [Export ("backgroundColor")] get; [Export ("setBackgroundColor:")] set; }

		[Export ("dataSource")]
		public IntPtr DataSource () => dataSource;

		[Export ("setDataSource:")]
		public void SetDataSource (IntPtr value)
		{
			dataSource = value;
			Forget ();
			needsLayout = true;
		}

		[Export ("collectionViewLayout")]
		public IntPtr CollectionViewLayout () => layout;

		[Export ("setCollectionViewLayout:")]
		public void SetCollectionViewLayout (IntPtr value)
		{
			if (Runtime.GetPeer (layout) is ValleLioLayout old && old.Owner == this)
				old.Owner = null;
			layout = value;
			if (Runtime.GetPeer (layout) is ValleLioLayout peer)
				peer.Owner = this;
			Native.Send (layout, "invalidateLayout");
			needsLayout = true;
		}

		public override CGSize DocumentSize => layout == IntPtr.Zero ? ViewSize : Native.Send<CGSize> (layout, "contentSize");

		#region Data

		int [] Counts {
			get {
				if (counts == null) {
					var sections = dataSource == IntPtr.Zero ? 0 : Native.Implements (dataSource, "numberOfSectionsInCollectionView:")
						? (int) Native.Send<nint> (dataSource, "numberOfSectionsInCollectionView:", Self) : 1;
					counts = new int [Math.Max (0, sections)];
					for (int s = 0; s < counts.Length; s++)
						counts [s] = (int) Native.Send<nuint> (dataSource, "collectionView:numberOfItemsInSection:", Self, (nint) s);
				}
				return counts;
			}
		}

		public int SectionCount () => Counts.Length;

		public int ItemCount (int section) => section >= 0 && section < Counts.Length ? Counts [section] : 0;

		bool Valid ((long section, long item) key) => key.section >= 0 && key.item >= 0 && key.item < ItemCount ((int) key.section);

		IEnumerable<(long, long)> AllItems () => Counts.SelectMany ((n, s) => Enumerable.Range (0, n).Select (i => ((long) s, (long) i)));

		[Export ("numberOfSections")]
		public nint NumberOfSections () => SectionCount ();

		[Export ("numberOfItemsInSection:")]
		public nint NumberOfItemsInSection (nint section) => ItemCount ((int) section);

		[Export ("validateIndexPath:")]
		public bool ValidateIndexPath (NSIndexPath indexPath) => Valid (Native.Key (indexPath));

		[Export ("indexPathForNextSelectableItemAfterIndexPath:")]
		public NSIndexPath NextAfter (NSIndexPath indexPath) => Step (indexPath, 1);

		[Export ("indexPathForNextSelectableItemBeforeIndexPath:")]
		public NSIndexPath NextBefore (NSIndexPath indexPath) => Step (indexPath, -1);

		NSIndexPath Step (NSIndexPath indexPath, int by)
		{
			var all = AllItems ().ToList ();
			var at = all.IndexOf (Native.Key (indexPath)) + by;
			return at >= 0 && at < all.Count && all.IndexOf (Native.Key (indexPath)) >= 0 ? Native.IndexPath (all [at].Item1, all [at].Item2) : null;
		}

		[Export ("reloadData")]
		public void ReloadData ()
		{
			Forget ();
			selected.RemoveWhere (key => !Valid (key));
			Native.Send (layout, "invalidateLayout");
			needsLayout = true;
			LayoutIfNeeded ();
		}

		/// <summary>Drops the counts and puts the cells and views in view up for reuse.</summary>
		void Forget ()
		{
			counts = null;
			foreach (var key in cells.Keys.ToList ())
				Recycle (key);
			foreach (var key in views.Keys.ToList ())
				RecycleView (key);
		}

		#endregion

		#region Layout

		public static CGRect FrameOf (IntPtr attributes) => attributes == IntPtr.Zero ? CGRect.Empty : Native.Send<CGRect> (attributes, "frame");

		CGRect ItemFrame ((long section, long item) key) => FrameOf (Native.Send<IntPtr> (layout, "layoutAttributesForItemAtIndexPath:", Native.IndexPath (key.section, key.item)));

		CGRect ViewFrame (string kind, long section) => FrameOf (Native.Send<IntPtr> (layout, "layoutAttributesForSupplementaryItemInSection:kind:", (nint) section, kind));

		/// <summary>
		/// Lays out again when the data, the layout or the size of the view changed, or when the
		/// layout asks for it after a scroll; then brings the cells and views in view up to date.
		/// </summary>
		void LayoutIfNeeded ()
		{
			if (layout == IntPtr.Zero || laying)
				return;
			laying = true;
			try {
				var visible = VisibleRect;
				if (!needsLayout && visible == laidOut)
					return;
				if (needsLayout || visible.Size != laidOut.Size || Native.Send<bool> (layout, "shouldInvalidateLayoutForBoundsChange:", visible)) {
					Native.Send (layout, "prepareLayout");
					// Keeps the origin inside the document, which may have shrunk.
					Clip.ScrollTo (Clip.Origin);
					visible = VisibleRect;
				}
				needsLayout = false;
				laidOut = visible;
				Tile (visible);
			} finally {
				laying = false;
			}
		}

		public override void BoundsChanged () => LayoutIfNeeded ();

		/// <summary>Shows a cell for each item in the rectangle and the headers and footers that meet it.</summary>
		void Tile (CGRect visible)
		{
			var wanted = visible.IsEmpty ? new List<(long, long)> () : IndexPaths (Native.Send<NSObject> (layout, "indexPathsForItemsInRect:", visible));
			foreach (var key in cells.Keys.Except (wanted).ToList ())
				Recycle (key);
			foreach (var key in wanted) {
				if (!cells.TryGetValue (key, out var cell)) {
					cell = Native.Send<IntPtr> (dataSource, "collectionView:cellForItemAtIndexPath:", Self, Native.IndexPath (key.Item1, key.Item2));
					if (cell == IntPtr.Zero)
						continue;
					cells [key] = cell;
					if (Runtime.GetPeer (cell) is ValleLioCell peer)
						peer.IndexPath = Native.IndexPath (key.Item1, key.Item2);
					Native.Send (cell, "setSelected:", selected.Contains (key));
				}
				Place (cell, ItemFrame (key));
			}

			var shown = new HashSet<(string, long)> ();
			if (!visible.IsEmpty && Native.Implements (dataSource, "collectionView:viewForSupplementaryViewOfKind:inSection:")) {
				foreach (var kind in viewClasses.Keys.Select (k => k.Item1).Distinct ().ToList ()) {
					for (long s = 0; s < SectionCount (); s++) {
						var frame = ViewFrame (kind, s);
						if (frame.IsEmpty || !frame.IntersectsWith (visible))
							continue;
						if (!views.TryGetValue ((kind, s), out var view)) {
							view = Native.Send<IntPtr> (dataSource, "collectionView:viewForSupplementaryViewOfKind:inSection:", Self, kind, (nint) s);
							if (view == IntPtr.Zero)
								continue;
							views [(kind, s)] = view;
							if (Runtime.GetPeer (view) is ValleLioReusableView peer)
								peer.Section = (nint) s;
						}
						shown.Add ((kind, s));
						Place (view, frame);
					}
				}
			}
			foreach (var key in views.Keys.Except (shown).ToList ())
				RecycleView (key);
		}

		/// <summary>Gives a cell or view its frame; a cell's content view fills it.</summary>
		static void Place (IntPtr view, CGRect frame)
		{
			if (Runtime.GetNSObject (view) is NSView v)
				v.Frame = frame;
			if (Runtime.GetPeer (view) is ValleLioCell cell && cell.ContentView is NSView content)
				content.Frame = new CGRect (CGPoint.Empty, frame.Size);
		}

		static List<(long, long)> IndexPaths (object array)
		{
			var items = array is NSArray a ? NSArray.ArrayFromHandle<NSObject> (a.Handle) : array as NSObject [] ?? new NSObject [0];
			return items.OfType<NSIndexPath> ().Select (Native.Key).ToList ();
		}

		void Recycle ((long, long) key)
		{
			var cell = cells [key];
			cells.Remove (key);
			Enqueue (cell);
			if (Native.Implements (Delegate, "collectionView:didEndDisplayingCell:forItemAtIndexPath:"))
				Native.Send (Delegate, "collectionView:didEndDisplayingCell:forItemAtIndexPath:", Self, cell, Native.IndexPath (key.Item1, key.Item2));
		}

		void RecycleView ((string, long) key)
		{
			var view = views [key];
			views.Remove (key);
			Enqueue (view);
		}

		void Enqueue (IntPtr view)
		{
			var peer = Runtime.GetPeer (view) as ValleLioReusableView;
			var id = peer?.Kind + "\0" + peer?.ReuseIdentifier;
			if (peer?.ReuseIdentifier == null)
				return;
			if (!reusable.TryGetValue (id, out var stack))
				reusable [id] = stack = new Stack<IntPtr> ();
			stack.Push (view);
		}

		#endregion

		#region Cells and views

		[Export ("registerClass:forCellWithReuseIdentifier:")]
		public void RegisterClass (IntPtr cellClass, string reuseIdentifier) => cellClasses [reuseIdentifier] = cellClass;

		[Export ("registerClass:forSupplementaryViewOfKind:withReuseIdentifier:")]
		public void RegisterClass (IntPtr viewClass, string kind, string reuseIdentifier) => viewClasses [(kind, reuseIdentifier)] = viewClass;

		/// <summary>A cell that left the view, made ready for reuse, or a new one of the registered class.</summary>
		[Export ("dequeueReusableCellWithIdentifier:")]
		public IntPtr DequeueReusableCell (string identifier)
		{
			if (!cellClasses.TryGetValue (identifier, out var cls))
				throw new InvalidOperationException ($"No class is registered for cells with the reuse identifier '{identifier}'.");
			return Dequeue (null, identifier, cls, "ValleLioCell");
		}

		[Export ("dequeueReusableSupplementaryViewOfKind:withReuseIdentifer:")]
		public IntPtr DequeueReusableSupplementaryView (string kind, string identifier)
		{
			if (!viewClasses.TryGetValue ((kind, identifier), out var cls))
				throw new InvalidOperationException ($"No class is registered for '{kind}' views with the reuse identifier '{identifier}'.");
			return Dequeue (kind, identifier, cls, "ValleLioReusableView");
		}

		IntPtr Dequeue (string kind, string identifier, IntPtr cls, string nativeClass)
		{
			if (reusable.TryGetValue (kind + "\0" + identifier, out var stack) && stack.Count > 0) {
				var view = stack.Pop ();
				Native.Send (view, "prepareForReuse");
				return view;
			}
			var made = Native.Create (cls, nativeClass);
			if (Runtime.GetPeer (made) is ValleLioReusableView peer) {
				peer.Kind = kind;
				peer.ReuseIdentifier = identifier;
			}
			return made;
		}

		[Export ("cellForItemAtIndexPath:")]
		public IntPtr CellForItem (NSIndexPath indexPath)
		{
			LayoutIfNeeded ();
			return cells.TryGetValue (Native.Key (indexPath), out var cell) ? cell : IntPtr.Zero;
		}

		[Export ("supplementaryViewForKind:reuseIdentifier:inSection:")]
		public IntPtr SupplementaryView (string kind, string reuseIdentifier, nint section)
		{
			LayoutIfNeeded ();
			return views.TryGetValue ((kind, (long) section), out var view) && (Runtime.GetPeer (view) as ValleLioReusableView)?.ReuseIdentifier == reuseIdentifier ? view : IntPtr.Zero;
		}

		[Export ("indexPathForCell:")]
		public NSIndexPath IndexPathForCell (IntPtr cell)
		{
			LayoutIfNeeded ();
			foreach (var pair in cells)
				if (pair.Value == cell)
					return Native.IndexPath (pair.Key.Item1, pair.Key.Item2);
			return null;
		}

		[Export ("visibleCells")]
		public NSArray VisibleCells ()
		{
			LayoutIfNeeded ();
			return NSArray.FromNSObjects (cells.Values.Select (cell => Runtime.GetNSObject (cell)).ToArray ());
		}

		[Export ("indexPathsForVisibleItems")]
		public NSArray IndexPathsForVisibleItems ()
		{
			LayoutIfNeeded ();
			return NSArray.FromNSObjects (cells.Keys.Select (k => (NSObject) Native.IndexPath (k.Item1, k.Item2)).ToArray ());
		}

		[Export ("visibleSize")]
		public CGSize VisibleSize () => ViewSize;

		#endregion

		#region Geometry

		[Export ("rectForItemAtIndexPath:")]
		public CGRect RectForItem (NSIndexPath indexPath)
		{
			LayoutIfNeeded ();
			return ItemFrame (Native.Key (indexPath));
		}

		[Export ("rectForSection:")]
		public CGRect RectForSection (nint section)
		{
			LayoutIfNeeded ();
			return Native.Send<CGRect> (layout, "rectForSectionAtIndex:", section);
		}

		[Export ("rectForSupplementaryViewWithKind:inSection:")]
		public CGRect RectForSupplementaryView (string kind, nint section)
		{
			LayoutIfNeeded ();
			return ViewFrame (kind, section);
		}

		[Export ("indexPathsForItemsInRect:")]
		public NSArray IndexPathsForItemsInRect (CGRect rect)
		{
			LayoutIfNeeded ();
			return NSArray.FromNSObjects (IndexPaths (Native.Send<NSObject> (layout, "indexPathsForItemsInRect:", rect)).Select (k => (NSObject) Native.IndexPath (k.Item1, k.Item2)).ToArray ());
		}

		[Export ("indexPathForItemAtPoint:")]
		public NSIndexPath IndexPathForItemAtPoint (CGPoint point)
		{
			LayoutIfNeeded ();
			foreach (var key in IndexPaths (Native.Send<NSObject> (layout, "indexPathsForItemsInRect:", new CGRect (point, new CGSize (1.0, 1.0)))))
				if (ItemFrame (key).Contains (point))
					return Native.IndexPath (key.Item1, key.Item2);
			return null;
		}

		[Export ("indexesForSectionsInRect:")]
		public NSIndexSet IndexesForSectionsInRect (CGRect rect)
		{
			LayoutIfNeeded ();
			var found = new List<nuint> ();
			for (int s = 0; s < SectionCount (); s++)
				if (Native.Send<CGRect> (layout, "rectForSectionAtIndex:", (nint) s).IntersectsWith (rect))
					found.Add ((nuint) s);
			return NSIndexSet.FromArray (found.ToArray ());
		}

		#endregion

		#region Scrolling

		/// <summary>
		/// Scrolls so the item shows at the position asked: the top, middle or bottom of the view, or
		/// the nearest place where it is wholly in view.
		/// </summary>
		[Export ("scrollToItemAtIndexPath:atScrollPosition:animated:")]
		public void ScrollToItem (NSIndexPath indexPath, long scrollPosition, bool animated)
		{
			LayoutIfNeeded ();
			if (!Valid (Native.Key (indexPath)))
				return;
			if (Native.Implements (Delegate, "collectionView:shouldScrollToItemAtIndexPath:") && !Native.Send<bool> (Delegate, "collectionView:shouldScrollToItemAtIndexPath:", Self, indexPath))
				return;
			var frame = ItemFrame (Native.Key (indexPath));
			var height = ViewSize.Height;
			switch (scrollPosition) {
			case 2:
				Clip.ScrollTo (new CGPoint (Clip.Origin.X, frame.GetMinY ()));
				break;
			case 3:
				Clip.ScrollTo (new CGPoint (Clip.Origin.X, frame.GetMidY () - height / 2));
				break;
			case 4:
				Clip.ScrollTo (new CGPoint (Clip.Origin.X, frame.GetMaxY () - height));
				break;
			default:
				Clip.ScrollRectToVisible (frame, animated);
				break;
			}
			LayoutIfNeeded ();
			if (Native.Implements (Delegate, "collectionView:didScrollToItemAtIndexPath:"))
				Native.Send (Delegate, "collectionView:didScrollToItemAtIndexPath:", Self, indexPath);
		}

		#endregion

		#region Clicks

		/// <summary>
		/// The item under a click: the event's point in the window, in the view's coordinates, moved
		/// by the scroll position into the document's.
		/// </summary>
		NSIndexPath ItemAt (NSEvent theEvent)
		{
			var location = theEvent.LocationInWindow;
			var point = (Runtime.GetNSObject (Self) as NSView)?.ConvertPointFromView (location, null) ?? location;
			return IndexPathForItemAtPoint (new CGPoint (point.X + Clip.Origin.X, point.Y + Clip.Origin.Y));
		}

		/// <summary>
		/// A click selects the item under it alone and tells the delegate, a double click too; a click
		/// beside the items clears the selection when an empty one is allowed.
		/// </summary>
		[Export ("mouseDown:")]
		public void MouseDown (NSEvent theEvent)
		{
			var indexPath = ItemAt (theEvent);
			if (indexPath == null) {
				if (AllowsEmptySelection)
					DeselectAllItems ();
				return;
			}
			if (Native.Implements (Delegate, "collectionView:mouseDownInItemAtIndexPath:"))
				Native.Send (Delegate, "collectionView:mouseDownInItemAtIndexPath:", Self, indexPath);
			SelectItem (indexPath, 0, AnimatesSelection);
			if (theEvent.ClickCount == 2 && Native.Implements (Delegate, "collectionView:didDoubleClickItemAtIndexPath:"))
				Native.Send (Delegate, "collectionView:didDoubleClickItemAtIndexPath:", Self, indexPath);
		}

		[Export ("mouseUp:")]
		public void MouseUp (NSEvent theEvent)
		{
			var indexPath = ItemAt (theEvent);
			if (indexPath != null && Native.Implements (Delegate, "collectionView:mouseUpInItemAtIndexPath:"))
				Native.Send (Delegate, "collectionView:mouseUpInItemAtIndexPath:", Self, indexPath);
		}

		[Export ("rightMouseDown:")]
		public void RightMouseDown (NSEvent theEvent)
		{
			var indexPath = ItemAt (theEvent);
			if (indexPath != null && Native.Implements (Delegate, "collectionView:didRightClickItemAtIndexPath:"))
				Native.Send (Delegate, "collectionView:didRightClickItemAtIndexPath:", Self, indexPath);
		}

		#endregion

		#region Selection

		[Export ("indexPathsForSelectedItems")]
		public NSArray IndexPathsForSelectedItems () => NSArray.FromNSObjects (selected.Select (k => (NSObject) Native.IndexPath (k.Item1, k.Item2)).ToArray ());

		/// <summary>Selects the item alone (the others are deselected), then scrolls to it unless the position is none.</summary>
		[Export ("selectItemAtIndexPath:atScrollPosition:animated:")]
		public void SelectItem (NSIndexPath indexPath, long scrollPosition, bool animated)
		{
			LayoutIfNeeded ();
			var key = Native.Key (indexPath);
			if (!Valid (key) || !MaySelect (key))
				return;
			foreach (var other in selected.Where (k => k != key).ToList ())
				Deselect (other);
			Select (key, false);
			if (scrollPosition != 0)
				ScrollToItem (indexPath, scrollPosition, animated);
		}

		[Export ("selectAllItems")]
		public void SelectAllItems ()
		{
			LayoutIfNeeded ();
			foreach (var key in AllItems ().ToList ())
				Select (key);
		}

		[Export ("deselectAllItems")]
		public void DeselectAllItems ()
		{
			foreach (var key in selected.ToList ())
				Deselect (key);
		}

		/// <summary>Selects an item if selection is allowed and the delegate agrees, and tells it.</summary>
		bool MaySelect ((long, long) key)
			=> AllowsSelection && (!Native.Implements (Delegate, "collectionView:shouldSelectItemAtIndexPath:") || Native.Send<bool> (Delegate, "collectionView:shouldSelectItemAtIndexPath:", Self, Native.IndexPath (key.Item1, key.Item2)));

		void Select ((long, long) key, bool ask = true)
		{
			if (selected.Contains (key) || (ask && !MaySelect (key)))
				return;
			var indexPath = Native.IndexPath (key.Item1, key.Item2);
			selected.Add (key);
			if (cells.TryGetValue (key, out var cell))
				Native.Send (cell, "setSelected:", true);
			if (Native.Implements (Delegate, "collectionView:didSelectItemAtIndexPath:"))
				Native.Send (Delegate, "collectionView:didSelectItemAtIndexPath:", Self, indexPath);
		}

		void Deselect ((long, long) key)
		{
			var indexPath = Native.IndexPath (key.Item1, key.Item2);
			if (Native.Implements (Delegate, "collectionView:shouldDeselectItemAtIndexPath:") && !Native.Send<bool> (Delegate, "collectionView:shouldDeselectItemAtIndexPath:", Self, indexPath))
				return;
			selected.Remove (key);
			if (cells.TryGetValue (key, out var cell))
				Native.Send (cell, "setSelected:", false);
			if (Native.Implements (Delegate, "collectionView:didDeselectItemAtIndexPath:"))
				Native.Send (Delegate, "collectionView:didDeselectItemAtIndexPath:", Self, indexPath);
		}

		#endregion
	}
}
