/*
 * Provides small immutable value holders with field-wise equality, plus a table delegate and data
 * source that measure variable row heights and cache them. ConnectionDesigner keeps one
 * OutlineResolver per item, holding a view, its measured height and the width it was measured at.
 * XmlFileContext reads these caches to give heights. It remeasures a row when the width changes
 * and the row is on screen, or when scrolling brings rows near the visible area. DialogManager
 * supplies, fills and measures the views. TemplateService is a button that shows a pointing-hand
 * cursor while enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using AppKit;


namespace merged
{
	internal sealed class WindowTable<A, T1>
	{
		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly A variableHandle;
		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly T1 file;

		[global::System.Diagnostics.DebuggerHiddenAttribute]
		public WindowTable (A fullPath, T1 fileValue)
		{
			variableHandle = fullPath;
			file =  fileValue;
		}

		public A FullPath {
			get { return variableHandle; }
		}

		public T1 File {
			get { return file; }
		}

		[global::System.Diagnostics.DebuggerHiddenAttribute]
		public override bool Equals (object value)
		{
			// The `as` cast returns null for any other type, including the same class with other
			// type arguments, so those compare unequal.
			WindowTable<A, T1> other = value as WindowTable<A, T1>;
			if (other != null)
			{
				// Compares the first field, then the second, using the default comparers, so null
				// fields equal each other.
				if (global::System.Collections.Generic.EqualityComparer<A>.Default.Equals (variableHandle, other.variableHandle))
				{
					return global::System.Collections.Generic.EqualityComparer<T1>.Default.Equals (file, other.file);
				}
			}
			return false;
		}

		[global::System.Diagnostics.DebuggerHiddenAttribute]
		public override int GetHashCode ()
		{
			// Mixes both field hashes with a seed and multiplier in unchecked arithmetic, so an
			// overflow wraps instead of throwing.
			return (unchecked (-2027223252 * -1521134295) + global::System.Collections.Generic.EqualityComparer<A>.Default.GetHashCode (variableHandle)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<T1>.Default.GetHashCode (file);
		}

		[global::System.Diagnostics.DebuggerHiddenAttribute]
		public override string ToString ()
		{
			string format = WindowSite.FormatMenuItem (1);

			// A null provider formats with the current culture. Null fields are written as empty
			// strings.
			return string.Format (null, format, variableHandle != null ? variableHandle.ToString() : "", file != null ? file.ToString() : "");
		}
	}

	internal sealed class QueueCollection<A, T1>
	{
		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly A variableHandle;
		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly T1 iceValue;

		[global::System.Diagnostics.DebuggerHiddenAttribute]
		public QueueCollection (A taskValue, T1 ice)
		{
			variableHandle = taskValue;
			iceValue =  ice;
		}

		public A task {
			get { return variableHandle; }
		}

		public T1 ice {
			get { return iceValue; }
		}

		[global::System.Diagnostics.DebuggerHiddenAttribute]
		public override bool Equals (object value)
		{
			QueueCollection<A, T1> other = value as QueueCollection<A, T1>;
			if (other != null)
			{
				if (global::System.Collections.Generic.EqualityComparer<A>.Default.Equals (variableHandle, other.variableHandle))
				{
					return global::System.Collections.Generic.EqualityComparer<T1>.Default.Equals (iceValue, other.iceValue);
				}
			}
			return false;
		}

		[global::System.Diagnostics.DebuggerHiddenAttribute]
		public override int GetHashCode ()
		{
			return (unchecked (1398010714 * -1521134295) + global::System.Collections.Generic.EqualityComparer<A>.Default.GetHashCode (variableHandle)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<T1>.Default.GetHashCode (iceValue);
		}

		[global::System.Diagnostics.DebuggerHiddenAttribute]
		public override string ToString ()
		{
			string format = WindowSite.FormatMenuItem (66);

			return string.Format (null, format, variableHandle != null ? variableHandle.ToString() : "", iceValue != null ? iceValue.ToString() : "");
		}
	}

	internal sealed class MethodCollection<A>
	{
		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly A variableHandle;

		[global::System.Diagnostics.DebuggerHiddenAttribute]
		public MethodCollection (A fileId)
		{
			variableHandle = fileId;
		}

		public A file_id {
			get { return variableHandle; }
		}

		[global::System.Diagnostics.DebuggerHiddenAttribute]
		public override bool Equals (object value)
		{
			MethodCollection<A> other = value as MethodCollection<A>;
			if (other != null)
			{
				return global::System.Collections.Generic.EqualityComparer<A>.Default.Equals (variableHandle, other.variableHandle);
			}
			return false;
		}

		[global::System.Diagnostics.DebuggerHiddenAttribute]
		public override int GetHashCode ()
		{
			return unchecked (128878812 * -1521134295) + global::System.Collections.Generic.EqualityComparer<A>.Default.GetHashCode (variableHandle);
		}

		[global::System.Diagnostics.DebuggerHiddenAttribute]
		public override string ToString ()
		{
			string format = WindowSite.FormatMenuItem (121);

			return string.Format (null, format, variableHandle != null ? variableHandle.ToString() : "");
		}
	}

	internal sealed class PartitionTable<A>
	{
		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly A variableHandle;

		[global::System.Diagnostics.DebuggerHiddenAttribute]
		public PartitionTable (A folderId)
		{
			variableHandle = folderId;
		}

		public A folder_id {
			get { return variableHandle; }
		}

		[global::System.Diagnostics.DebuggerHiddenAttribute]
		public override bool Equals (object value)
		{
			PartitionTable<A> other = value as PartitionTable<A>;
			if (other != null)
			{
				return global::System.Collections.Generic.EqualityComparer<A>.Default.Equals (variableHandle, other.variableHandle);
			}
			return false;
		}

		[global::System.Diagnostics.DebuggerHiddenAttribute]
		public override int GetHashCode ()
		{
			return unchecked (-1190304542 * -1521134295) + global::System.Collections.Generic.EqualityComparer<A>.Default.GetHashCode (variableHandle);
		}

		[global::System.Diagnostics.DebuggerHiddenAttribute]
		public override string ToString ()
		{
			string format = WindowSite.FormatMenuItem (160);

			return string.Format (null, format, variableHandle != null ? variableHandle.ToString() : "");
		}
	}

	internal sealed class FunctionProvider<A, T1>
	{
		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly A variableHandle;
		[global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		private readonly T1 indexValue;

		[global::System.Diagnostics.DebuggerHiddenAttribute]
		public FunctionProvider (A value, T1 index)
		{
			variableHandle = value;
			indexValue =  index;
		}

		public A value {
			get { return variableHandle; }
		}

		public T1 index {
			get { return indexValue; }
		}

		[global::System.Diagnostics.DebuggerHiddenAttribute]
		public override bool Equals (object value)
		{
			FunctionProvider<A, T1> other = value as FunctionProvider<A, T1>;
			if (other != null)
			{
				if (global::System.Collections.Generic.EqualityComparer<A>.Default.Equals (variableHandle, other.variableHandle))
				{
					return global::System.Collections.Generic.EqualityComparer<T1>.Default.Equals (indexValue, other.indexValue);
				}
			}
			return false;
		}

		[global::System.Diagnostics.DebuggerHiddenAttribute]
		public override int GetHashCode ()
		{
			return (unchecked (352133983 * -1521134295) + global::System.Collections.Generic.EqualityComparer<A>.Default.GetHashCode (variableHandle)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<T1>.Default.GetHashCode (indexValue);
		}

		[global::System.Diagnostics.DebuggerHiddenAttribute]
		public override string ToString ()
		{
			string format = WindowSite.FormatMenuItem (203);

			return string.Format (null, format, variableHandle != null ? variableHandle.ToString() : "", indexValue != null ? indexValue.ToString() : "");
		}
	}

	public class XmlFileContext<A, T1>:
		NSTableViewDelegate
		where A:NSView
		where T1:class
	{
		readonly DialogManager<A, T1> variableHandle;
		readonly ConnectionDesigner<T1> source;
		readonly NSTableView table;

		public XmlFileContext (NSTableView tableView, DialogManager<A, T1> manager, ConnectionDesigner<T1> dataSource)
		{
			variableHandle = manager;
			source = dataSource;
			table = tableView;

			// An ActivatorScope raises its own event, so the clip-view notifications are skipped
			// for it. In every case the table must already sit in a scroll view.
			if (tableView.EnclosingScrollView is ActivatorScope) {
				(tableView.EnclosingScrollView as ActivatorScope).ToggleRegistry += ConnectLine;
				return;
			}

			// Both frame and bounds changes matter: bounds move on scroll, and the frame changes
			// on resize.
			tableView.EnclosingScrollView.ContentView.PostsFrameChangedNotifications = true;
			NSNotificationCenter.DefaultCenter.AddObserver (AppKit.NSView.FrameChangedNotification, FormatMenuItem, tableView.EnclosingScrollView.ContentView);

			tableView.EnclosingScrollView.ContentView.PostsBoundsChangedNotifications = true;
			NSNotificationCenter.DefaultCenter.AddObserver (AppKit.NSView.BoundsChangedNotification, FormatMenuItem, tableView.EnclosingScrollView.ContentView);
		}
		/// <summary>
		/// Measures rows from one screen above the visible top through three screens' worth of
		/// height. For example, a 400-point clip view at top 1000 starts at y 600 and measures rows
		/// until 1200 points are summed or the rows run out. It then tells the table those heights
		/// changed.
		/// </summary>
		private void FormatMenuItem (NSNotification notification)
		{
			nfloat height = table.EnclosingScrollView.ContentView.Bounds.Height;
			nfloat top = table.EnclosingScrollView.ContentView.Bounds.Top;
			nfloat start = (nfloat) System.Math.Max (0.0, (double) top - (double) height);
			nfloat limit = table.EnclosingScrollView.ContentView.Bounds.Height * (nfloat) 3;
			var rows = new NSMutableIndexSet ();
			var range = table.RowsInRect (new CoreGraphics.CGRect ((nfloat) 0, start, (nfloat) 1, (nfloat) 1));
			nint row = range.Location;
			nint count = source.GetRowCount (table);
			nfloat total = (nfloat) 0;
			while (total < limit && row < count) {
				rows.Add ((nuint) row);
				total += FormatMenuItem (table, row);
				row++;
			}
			table.NoteHeightOfRowsWithIndexesChanged (rows);
		}

		/// <summary>
		/// Reports whether the table currently holds a row view for this row, meaning the row is on
		/// screen or near it.
		/// </summary>
		bool FormatMenuItem (nint row)
		{
			var finder = new DomainStream ();
			finder.variableHandle = row;
			finder.found = false;
			table.EnumerateAvailableRowViews (finder.FormatMenuItem);
			return finder.found;
		}

		/// <summary>
		/// This width is the cache key stored in OutlineResolver.io.
		/// </summary>
		nfloat get_FormatMenuItem ()
		{
			return table.EnclosingScrollView.ContentView.Frame.Width;
		}

		public override NSTableRowView CoreGetRowView (NSTableView tableView, nint row)
		{
			// When CheckPage is false, rows use VectorEventArgs, which returns no animation for
			// any key, so row changes are not animated.
			if (variableHandle.CheckPage==false)
				return new VectorEventArgs ();

			return new NSTableRowView ();
		}

		public override NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			NSView view = variableHandle.SelectXmlFile (tableView, tableColumn, this.Self);
			var cache = source.FormatMenuItem (row);
			// A different view than the cached one sets io to NaN, so the next GetRowHeight
			// remeasures with this view.
			if (cache.variableHandle != view)
				cache.io = nfloat.NaN;

			cache.variableHandle = view;
			variableHandle.FormatMenuItem (view as A, source.ext (row));

			nfloat height = variableHandle.ConnectLine (view as A, get_FormatMenuItem ());
			return view;
		}

		public override nfloat GetRowHeight (NSTableView tableView, nint row)
		{
			var cache = source.FormatMenuItem (row);
			// A row that was never measured gets the manager's ExtractPlugin value as its height.
			nfloat height = nfloat.IsNaN (cache.io) ? variableHandle.ExtractPlugin : cache.uriList;
			// A NaN io never equals the width, so unmeasured rows also reach this check.
			// Off-screen rows keep their old height until they have a row view.
			if (cache.io != get_FormatMenuItem ()) {
				if (FormatMenuItem (row))
                {
					if (cache.variableHandle == null) {
						// With no cached view yet, one is built from the first column and filled
						// for this row.
						cache.variableHandle = variableHandle.SelectXmlFile (tableView, tableView.TableColumns () [0], this.Self);
						variableHandle.FormatMenuItem (cache.variableHandle as A, source.ext (row));
					}

					cache.io = get_FormatMenuItem ();
					height = cache.uriList = variableHandle.ConnectLine (cache.variableHandle as A, cache.io);
				}
            }
			return height;
		}

		/// <summary>
		/// Measures without the visibility check and stores both width and height. The scroll
		/// handler and FormatMenuItem() sum its results.
		/// </summary>
		public nfloat FormatMenuItem (NSTableView tableView, nint row)
		{
			var cache = source.FormatMenuItem (row);
			if (cache.variableHandle == null)
			{
				cache.variableHandle = variableHandle.SelectXmlFile (tableView, tableView.TableColumns () [0], this.Self);
				variableHandle.FormatMenuItem (cache.variableHandle as A, source.ext (row));
			}
			cache.io = get_FormatMenuItem ();
			return cache.uriList = variableHandle.ConnectLine (cache.variableHandle as A, cache.io);
		}

		public void FormatMenuItem ()
		{
			// Measures backward from the last row until the rows add up to ten scroll-view
			// heights, so a 300-point view measures 3000 points. It then reloads and scrolls the
			// last row into view.
			var lastRow = source.GetRowCount (table) - 1;
			nfloat total = 0;
			nint row = lastRow;
			while (total < table.EnclosingScrollView.Frame.Height * 10 && row >= 0)
				total += FormatMenuItem (table, row--);
			table.ReloadData ();
			table.ScrollRowToVisible (lastRow);
			table.ReloadData ();
		}

		void ConnectLine ()
		{
			// The notification argument is unused, so null reuses the scroll handler.
			FormatMenuItem (null);
		}

		sealed class VectorEventArgs:NSTableRowView
		{
			public VectorEventArgs ()
			{
				
			}
			public override NSObject AnimationFor (NSString key)
			{
				return null;
			}
		}

		/// <summary>
		/// Carries the target row into the enumeration callback and records whether that row was
		/// seen.
		/// </summary>
		sealed class DomainStream
		{
			public nint variableHandle;
			public bool found;

			public DomainStream ()
			{

			}

			internal void FormatMenuItem(NSTableRowView rowView, nint row)
			{
				if (variableHandle == row)
					found = true;
			}
		}
	}

	public sealed class ConnectionDesigner<A>:
		NSTableViewDataSource
	where A:class
	{
		OutlineResolver[] variableHandle;
		A[] values;
		A defaultValue;

		public ConnectionDesigner ()
		{
			variableHandle = new OutlineResolver [0];
			values = new A [0];
		}

		/// <summary>
		/// Replaces the items and gives each one a fresh cache, discarding all earlier
		/// measurements. A null array throws at items.Length.
		/// </summary>
		public void FormatMenuItem (A[] items, A fallback)
		{
			defaultValue = fallback;
			values = items;

			variableHandle = new OutlineResolver [items.Length];
			for (int i = 0; i < items.Length; i++)
			{
				variableHandle [i] = new OutlineResolver ();
			}
		}

		public override nint GetRowCount (NSTableView tableView)
		{
			// The cache array always has one entry per item, so this equals the item count.
			return variableHandle.Length;
		}

		public OutlineResolver FormatMenuItem (nint row)
		{
			// A row past the end gets a fresh, unshared cache, so anything written to it is lost.
			if (row >= variableHandle.Length)
				return new OutlineResolver ();

			return variableHandle [row];
		}

		public A ext(nint row)
		{
			// Rows past the end get the fallback value instead of throwing.
			if (row >= values.Length)
				return defaultValue;

			return values [row];
		}
	}

	public sealed class OutlineResolver
	{
		public NSView variableHandle;
		public nfloat uriList;
		/// <summary>
		/// NaN means not measured yet. A width here means uriList is valid for that width.
		/// </summary>
		public nfloat io = nfloat.NaN;

		public OutlineResolver()
		{

		}
	}

	[Foundation.Register ("ButtonWithCursor")]
	public sealed class TemplateService:
		AppKit.NSButton
	{
		public TemplateService (IntPtr handle) : base (handle)
		{
			FormatMenuItem ();
		}

		[Export ("initWithCoder:")]
		public TemplateService (NSCoder coder) : base (coder)
		{
			FormatMenuItem ();
		}

		public TemplateService ()
		{
			FormatMenuItem ();
		}

		void FormatMenuItem ()
		{}

		public override bool Enabled {
			get {
				return base.Enabled;
			}
			set {
				base.Enabled = value;
				// Cursor rectangles are reset at once so the cursor matches the new state without
				// waiting for AppKit to do it.
				ResetCursorRects ();
			}
		}

		public override void ResetCursorRects ()
		{
			if (Enabled) {
				this.AddCursorRect (this.Bounds, NSCursor.PointingHandCursor);
			} else {
				this.RemoveCursorRect (this.Bounds, NSCursor.PointingHandCursor);
			}
		}
	}
}
