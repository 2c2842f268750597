/*
 * Supports a macOS table whose rows size themselves to their content, plus a few small helpers.
 * TextFileEditor holds the items and one ActivatorContext per row. AssistantResolver, as the table
 * delegate, gets a view per row from a Function, fills it, measures its height at the clip view's
 * width, and caches the view, width and height in that row's context. Scrolling or resizing,
 * reported by an ActivatorScope event or by clip view notifications, re-measures the rows near the
 * visible area. PartitionFactory reads length-prefixed UTF-16 strings from a resource table loaded
 * through FormHelper, and the small generic classes are immutable holders with value equality.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using AppKit;
using CoreGraphics;
using Foundation;

namespace merged
{
	/// <summary>
	/// Immutable pair with value equality. Equals matches only another MethodScope with the same
	/// type arguments whose two fields both compare equal by the default comparers, so two null
	/// fields count as equal; GetHashCode mixes both fields with a fixed seed.
	/// </summary>
	sealed class MethodScope<A, T1>
	{
		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		readonly A fullPath;

		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		readonly T1 file;

		[DebuggerHidden]
		public MethodScope (A a, T1 b)
		{
			fullPath = a;
			file = b;
		}

		public A FullPath {
			get {
				return fullPath;
			}
		}

		public T1 File {
			get {
				return file;
			}
		}

		[DebuggerHidden]
		public override bool Equals (object value)
		{
			var other = value as MethodScope<A, T1>;
			if (other != null) {
				if (EqualityComparer<A>.Default.Equals (fullPath, other.fullPath)) {
					return EqualityComparer<T1>.Default.Equals (file, other.file);
				}
			}
			return false;
		}

		[DebuggerHidden]
		public override int GetHashCode ()
		{
			unchecked {
				// unchecked lets the multiplications wrap on overflow instead of throwing; equal
				// field values always give equal hashes.
				return (-2027223252 * -1521134295 + EqualityComparer<A>.Default.GetHashCode (fullPath)) * -1521134295 + EqualityComparer<T1>.Default.GetHashCode (file);
			}
		}

		[DebuggerHidden]
		public override string ToString ()
		{
			// The format string is looked up by key. Without the table the key itself, "1",
			// becomes the format, and since it has no placeholders string.Format returns just "1".
			return string.Format (null, PartitionFactory.ToggleRegistry (1), fullPath == null ? null : fullPath.ToString (), file == null ? null : file.ToString ());
		}
	}

	/// <summary>
	/// Same shape as MethodScope, with its own hash seed and format key.
	/// </summary>
	sealed class DomainProvider<A, T1>
	{
		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		readonly A taskValue;

		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		readonly T1 iceValue;

		[DebuggerHidden]
		public DomainProvider (A a, T1 b)
		{
			taskValue = a;
			iceValue = b;
		}

		public A task {
			get {
				return taskValue;
			}
		}

		public T1 ice {
			get {
				return iceValue;
			}
		}

		[DebuggerHidden]
		public override bool Equals (object value)
		{
			var other = value as DomainProvider<A, T1>;
			if (other != null) {
				if (EqualityComparer<A>.Default.Equals (taskValue, other.taskValue)) {
					return EqualityComparer<T1>.Default.Equals (iceValue, other.iceValue);
				}
			}
			return false;
		}

		[DebuggerHidden]
		public override int GetHashCode ()
		{
			unchecked {
				return (1398010714 * -1521134295 + EqualityComparer<A>.Default.GetHashCode (taskValue)) * -1521134295 + EqualityComparer<T1>.Default.GetHashCode (iceValue);
			}
		}

		[DebuggerHidden]
		public override string ToString ()
		{
			return string.Format (null, PartitionFactory.ToggleRegistry (66), taskValue == null ? null : taskValue.ToString (), iceValue == null ? null : iceValue.ToString ());
		}
	}

	/// <summary>
	/// Single-value holder with the same equality, hashing and formatting scheme as MethodScope.
	/// </summary>
	sealed class StubQueue<A>
	{
		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		readonly A fileId;

		[DebuggerHidden]
		public StubQueue (A a)
		{
			fileId = a;
		}

		public A file_id {
			get {
				return fileId;
			}
		}

		[DebuggerHidden]
		public override bool Equals (object value)
		{
			var other = value as StubQueue<A>;
			if (other != null) {
				return EqualityComparer<A>.Default.Equals (fileId, other.fileId);
			}
			return false;
		}

		[DebuggerHidden]
		public override int GetHashCode ()
		{
			unchecked {
				return 128878812 * -1521134295 + EqualityComparer<A>.Default.GetHashCode (fileId);
			}
		}

		[DebuggerHidden]
		public override string ToString ()
		{
			return string.Format (null, PartitionFactory.ToggleRegistry (121), fileId == null ? null : fileId.ToString ());
		}
	}

	/// <summary>
	/// Single-value holder like StubQueue, with its own hash seed and format key.
	/// </summary>
	sealed class LineEditor<A>
	{
		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		readonly A folderId;

		[DebuggerHidden]
		public LineEditor (A a)
		{
			folderId = a;
		}

		public A folder_id {
			get {
				return folderId;
			}
		}

		[DebuggerHidden]
		public override bool Equals (object value)
		{
			var other = value as LineEditor<A>;
			if (other != null) {
				return EqualityComparer<A>.Default.Equals (folderId, other.folderId);
			}
			return false;
		}

		[DebuggerHidden]
		public override int GetHashCode ()
		{
			unchecked {
				return -1190304542 * -1521134295 + EqualityComparer<A>.Default.GetHashCode (folderId);
			}
		}

		[DebuggerHidden]
		public override string ToString ()
		{
			return string.Format (null, PartitionFactory.ToggleRegistry (160), folderId == null ? null : folderId.ToString ());
		}
	}

	internal sealed class PartitionFactory
	{
		internal static byte[] stringTable;

		/// <summary>
		/// Runs once before first use. The resource name is stored base64-encoded and is decoded to
		/// UTF-8 text before the lookup.
		/// </summary>
		static PartitionFactory ()
		{
			if (stringTable == null) {
				var name = "bWVyZ2VkJA==";
				var data = Convert.FromBase64String (name);
				name = Encoding.UTF8.GetString (data, 0, data.Length);
				var resourceStream = System.Reflection.Assembly.GetExecutingAssembly ().GetManifestResourceStream (name);
				// The string table is not shipped: without it the keys are handed back as text.
				if (resourceStream != null)
					stringTable = FormHelper.ToggleRegistry (97L, resourceStream);
			}
		}

		/// <summary>
		/// Keys are byte offsets into the table. A first byte below 0x80 is the length itself. A
		/// first byte of the form 10xxxxxx starts a two-byte big-endian length made of its low six
		/// bits and the next byte, so 0x81 0x02 gives 258. Otherwise the first byte starts a
		/// four-byte length.
		/// </summary>
		internal static string ToggleRegistry (int a)
		{
			if (stringTable == null)
				return a.ToString ();
			var length = 0;

			if ((stringTable [a] & 0x80) == 0) {
				length = stringTable [a];
				a += 1;
			} else if ((stringTable [a] & 0x40) == 0) {
				length = (stringTable [a] & ~0x80) << 8;
				length |= stringTable [a + 1];
				a += 2;
			} else {
				length = (stringTable [a] & ~0xC0) << 24;
				length |= stringTable [a + 1] << 16;
				length |= stringTable [a + 2] << 8;
				length |= stringTable [a + 3];
				a += 4;
			}

			if (length < 1) {
				return string.Empty;
			}

			// The length counts bytes, not characters, so 258 bytes decode to 129 UTF-16
			// characters.
			var output = Encoding.Unicode.GetString (stringTable, a, length);
			return output;
		}
	}

	/// <summary>
	/// Value-and-index pair with the same equality, hashing and formatting scheme as MethodScope.
	/// </summary>
	sealed class StoreAttribute<A, T1>
	{
		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		readonly A storedValue;

		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		readonly T1 storedIndex;

		[DebuggerHidden]
		public StoreAttribute (A a, T1 b)
		{
			storedValue = a;
			storedIndex = b;
		}

		public A value {
			get {
				return storedValue;
			}
		}

		public T1 index {
			get {
				return storedIndex;
			}
		}

		[DebuggerHidden]
		public override bool Equals (object value)
		{
			var other = value as StoreAttribute<A, T1>;
			if (other != null) {
				if (EqualityComparer<A>.Default.Equals (storedValue, other.storedValue)) {
					return EqualityComparer<T1>.Default.Equals (storedIndex, other.storedIndex);
				}
			}
			return false;
		}

		[DebuggerHidden]
		public override int GetHashCode ()
		{
			unchecked {
				return (352133983 * -1521134295 + EqualityComparer<A>.Default.GetHashCode (storedValue)) * -1521134295 + EqualityComparer<T1>.Default.GetHashCode (storedIndex);
			}
		}

		[DebuggerHidden]
		public override string ToString ()
		{
			return string.Format (null, PartitionFactory.ToggleRegistry (203), storedValue == null ? null : storedValue.ToString (), storedIndex == null ? null : storedIndex.ToString ());
		}
	}

	/// <summary>
	/// Scroll view registered under an Objective-C name, so it can be created from a coder. It
	/// raises ToggleRegistry after its clip view scrolls and after its bounds size changes, so a
	/// listener does not need to register for notifications.
	/// </summary>
	[Register ("NiceScrollView")]
	public sealed class ActivatorScope : NSScrollView
	{
		public ActivatorScope (IntPtr handle) : base (handle)
		{
			// An empty handler is attached in both constructors, so raising the event never meets
			// null.
			ToggleRegistry = () => { };
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public ActivatorScope (NSCoder coder) : base (coder)
		{
			ToggleRegistry = () => { };
			Initialize ();
		}

		void Initialize ()
		{
		}

		public event Action ToggleRegistry;

		public override void ReflectScrolledClipView (NSClipView cView)
		{
			base.ReflectScrolledClipView (cView);
			ToggleRegistry ();
		}

		public override void SetBoundsSize (CGSize newSize)
		{
			base.SetBoundsSize (newSize);
			ToggleRegistry ();
		}
	}

	/// <summary>
	/// Table delegate that sizes each row from a real filled view. Heights are measured lazily and
	/// cached per row in the data source's ActivatorContext.
	/// </summary>
	public class AssistantResolver<A, T1> : NSTableViewDelegate where A : NSView where T1 : class
	{
		readonly Function<A, T1> cellProvider;

		readonly TextFileEditor<T1> dataSource;

		readonly NSTableView table;

		public AssistantResolver (NSTableView tableView, Function<A, T1> provider, TextFileEditor<T1> source)
		{
			cellProvider = provider;
			dataSource = source;
			table = tableView;

			// With an ActivatorScope the event is enough. Any other scroll view's clip view must
			// be told to post frame and bounds notifications, which are then observed.
			if (tableView.EnclosingScrollView is ActivatorScope) {
				(tableView.EnclosingScrollView as ActivatorScope).ToggleRegistry += OnScrollViewChanged;
			} else {
				tableView.EnclosingScrollView.ContentView.PostsFrameChangedNotifications = true;
				NSNotificationCenter.DefaultCenter.AddObserver (NSView.FrameChangedNotification, OnClipViewChanged, tableView.EnclosingScrollView.ContentView);

				tableView.EnclosingScrollView.ContentView.PostsBoundsChangedNotifications = true;
				NSNotificationCenter.DefaultCenter.AddObserver (NSView.BoundsChangedNotification, OnClipViewChanged, tableView.EnclosingScrollView.ContentView);
			}
		}

		/// <summary>
		/// Re-measures rows starting one screen above the visible top, stopping after three screens
		/// of height or at the last row, then tells the table those heights changed. For example, a
		/// clip view 500 high with Top 1200 starts at y 700 and measures rows until at least 1500
		/// points are summed. The notification argument is never read, so OnScrollViewChanged
		/// passes null.
		/// </summary>
		void OnClipViewChanged (NSNotification notification)
		{
			var top = (nfloat)Math.Max (0d, (double)(table.EnclosingScrollView.ContentView.Bounds.Top - table.EnclosingScrollView.ContentView.Bounds.Height));
			var limit = table.EnclosingScrollView.ContentView.Bounds.Height * 3;

			var changedRows = new NSMutableIndexSet ();
			// A 1x1 rect at the start point yields the row range there; only its Location is used.
			var visibleRange = table.RowsInRect (new CGRect (
				0,
				top,
				1,
				1)
			);
			var row = visibleRange.Location;
			var rowCount = dataSource.GetRowCount (table);
			nfloat measured = 0;
			while (measured < limit && row < rowCount) {
				changedRows.Add ((nuint)row);
				measured += ToggleRegistry (table, row);
				row++;
			}

			table.NoteHeightOfRowsWithIndexesChanged (changedRows);
		}

		/// <summary>
		/// Uses the enumeration callback to test whether the table currently holds a row view for
		/// this row.
		/// </summary>
		bool IsRowViewAvailable (nint row)
		{
			var check = new RowVisibilityCheck ();
			check.row = row;
			check.found = false;

			table.EnumerateAvailableRowViews (check.Check);
			return check.found;
		}

		nfloat ContentWidth {
			get {
				return table.EnclosingScrollView.ContentView.Frame.Width;
			}
		}

		/// <summary>
		/// Returns no animation for any key, so changes to these row views are not animated.
		/// </summary>
		class NonAnimatingRowView : NSTableRowView
		{
			public NonAnimatingRowView ()
			{
			}

			public override NSObject AnimationFor (NSString key)
			{
				return null;
			}
		}

		class RowVisibilityCheck
		{
			public nint row;

			public bool found;

			public RowVisibilityCheck ()
			{
			}

			internal void Check (NSTableRowView rowView, nint rowIndex)
			{
				if (row == rowIndex) {
					found = true;
				}
			}
		}

		public override NSTableRowView CoreGetRowView (NSTableView tableView, nint row)
		{
			// When RemoveDomain is false, the non-animating row view is used.
			if (!cellProvider.RemoveDomain) {
				return new NonAnimatingRowView ();
			}
			else {
				return new NSTableRowView ();
			}
		}

		public override NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			NSView view = cellProvider.RemoveSelection (tableView, tableColumn, Self);
			var site = dataSource.ToggleRegistry (row);
			// A view different from the cached one resets the cached width to NaN, so GetRowHeight
			// measures this row again.
			if ((object)site.keywordsID != (object)view) {
				site.uo = nfloat.NaN;
			}
			site.keywordsID = view;
			cellProvider.ToggleRegistry (view as A, dataSource.fdh (row));
			cellProvider.BuildDisk (view as A, ContentWidth);

			return view;
		}

		public override nfloat GetRowHeight (NSTableView tableView, nint row)
		{
			var site = dataSource.ToggleRegistry (row);
			// Unmeasured rows (width NaN) report the provider's EditMenuItem; measured rows report
			// their cached height.
			nfloat height = nfloat.IsNaN (site.uo) ? cellProvider.EditMenuItem : site.idMap;

			// NaN never equals the width, so unmeasured rows also enter this branch. A row is
			// measured only while its row view is available; otherwise the old or default height
			// stands. For example, after widening from 400 to 600, a visible row is measured at
			// 600 while an offscreen row keeps its 400-wide height.
			if (site.uo != ContentWidth) {
				if (IsRowViewAvailable (row)) {
					if (site.keywordsID == null) {
						site.keywordsID = cellProvider.RemoveSelection (tableView, tableView.TableColumns () [0], Self);
						cellProvider.ToggleRegistry (site.keywordsID as A, dataSource.fdh (row));
					}

					site.uo = ContentWidth;
					height = site.idMap = cellProvider.BuildDisk (site.keywordsID as A, site.uo);
				}
			}

			return height;
		}

		/// <summary>
		/// Measures a row unconditionally. On first use it creates and fills a view for the first
		/// column, then stores the width and the height returned by BuildDisk, and returns that
		/// height.
		/// </summary>
		public nfloat ToggleRegistry (NSTableView tableView, nint row)
		{
			var site = dataSource.ToggleRegistry (row);
			if (site.keywordsID == null) {
				site.keywordsID = cellProvider.RemoveSelection (tableView, tableView.TableColumns () [0], Self);
				cellProvider.ToggleRegistry (site.keywordsID as A, dataSource.fdh (row));
			}

			site.uo = ContentWidth;
			return site.idMap = cellProvider.BuildDisk (site.keywordsID as A, site.uo);
		}

		/// <summary>
		/// Measures rows backward from the last one until ten scroll-view heights are summed or row
		/// 0 is passed. This gives rows near the end real heights before the table reloads and
		/// scrolls to the last row.
		/// </summary>
		public void ToggleRegistry ()
		{
			var lastRow = dataSource.GetRowCount (table) - 1;

			nfloat measured = 0;
			for (nint row = lastRow; measured < table.EnclosingScrollView.Frame.Height * 10 && row >= 0;) {
				var height = ToggleRegistry (table, row--);
				measured += height;
			}

			table.ReloadData ();
			table.ScrollRowToVisible (lastRow);
			table.ReloadData ();
		}

		void OnScrollViewChanged ()
		{
			OnClipViewChanged (null);
		}
	}

	/// <summary>
	/// Data source that keeps the items and one ActivatorContext per item; its row count follows
	/// the row states.
	/// </summary>
	public sealed class TextFileEditor<A> : NSTableViewDataSource where A : class
	{
		ActivatorContext[] rowStates;

		A[] items;

		A fallbackItem;

		public TextFileEditor ()
		{
			rowStates = new ActivatorContext[0];
			items = new A[0];
		}

		/// <summary>
		/// Replaces all items and gives each one a fresh ActivatorContext, which drops every cached
		/// view, width and height. b is what fdh returns past the end.
		/// </summary>
		public void ToggleRegistry (A[] a, A b)
		{
			fallbackItem = b;
			items = a;
			rowStates = new ActivatorContext[a.Length];
			for (var i = 0; i < a.Length; i++) {
				rowStates [i] = new ActivatorContext ();
			}
		}

		public override nint GetRowCount (NSTableView tableView)
		{
			return rowStates.Length;
		}

		/// <summary>
		/// An index at or past the end gets a new ActivatorContext that is not stored, so changes made to
		/// it are lost.
		/// </summary>
		public ActivatorContext ToggleRegistry (nint a)
		{
			if (a >= rowStates.Length) {
				return new ActivatorContext ();
			}

			return rowStates [(long)a];
		}

		/// <summary>
		/// Past the end this returns the fallback item, which is null until ToggleRegistry sets
		/// one.
		/// </summary>
		public A fdh (nint a)
		{
			if (a >= items.Length) {
				return fallbackItem;
			}

			return items [(long)a];
		}
	}

	/// <summary>
	/// Shared constants: an RGB color and a string looked up by table key 264.
	/// </summary>
	public static class TreeNodeDesigner
	{
		public static readonly NSColor lockCollection = NSColor.FromRgb (37, 139, 255);

		public static readonly string ix = PartitionFactory.ToggleRegistry (264);
	}

	public sealed class StubResolver
	{
		public StubResolver ()
		{
		}
	}

	/// <summary>
	/// Builds the string table from the resource stream. It skips three bytes, reads a fourth as a
	/// flag, and returns the remaining bytes, bitwise inverted when that flag byte has bit 0x20
	/// clear.
	/// </summary>
	sealed class FormHelper
	{
		internal static byte[] ToggleRegistry (long seed, Stream stream)
		{
			int d;
			for (d = 1; d < 4; d++) {
				var x = stream.ReadByte ();
			}

			var e = (ushort)stream.ReadByte ();
			// At the end of the stream ReadByte gives -1; as a ushort its complement is 0, so no
			// inversion happens.
			e = (ushort)~e;

			var i = new byte[stream.Length - stream.Position];
			var s = stream.Read (i, 0, i.Length);

			if ((e & 0x20) != 0) {
				for (var x = 0; x < i.Length; x++) {
					i [x] = (byte)~i [x];
				}
			}

			return i;
		}
	}

	public static class DatabaseResolver
	{
		/// <summary>
		/// Wraps an image stream in a single-entry ICO header: a 6-byte header, then a 16-byte
		/// entry pointing at offset 22, then the source bytes unchanged. It returns true once
		/// written. The image is decoded only to read its size for the aspect-ratio case.
		/// </summary>
		public static bool ToggleRegistry (MemoryStream sourceStream, MemoryStream destStream, int size = 16, bool aspectRatio = false)
		{
			var norep = System.Drawing.Image.FromStream (sourceStream);
			var image = (System.Drawing.Bitmap)norep;

			if (image != null) {
				int width;
				int height;

				if (aspectRatio) {
					width = size;
					// For example, a 200x100 image at size 16 gets width 16 and height 100*16/200
					// = 8.
					height = image.Height * size / image.Width;
				} else {
					width = height = size;
				}

				var writer = new BinaryWriter (destStream);
				if (destStream != null && writer != null) {
					writer.Write ((byte)0);
					writer.Write ((byte)0);
					writer.Write ((short)1);
					writer.Write ((short)1);
					// Width and height are cast to byte, so 256 becomes 0, which ICO reads as 256;
					// larger sizes wrap.
					writer.Write ((byte)width);
					writer.Write ((byte)height);
					writer.Write ((byte)0);
					writer.Write ((byte)0);
					writer.Write ((short)0);
					writer.Write ((short)32);
					// The entry size is the source length, and 22 is the offset just past the 6+16
					// header bytes.
					writer.Write ((int)sourceStream.Length);
					writer.Write (22);
					writer.Write (sourceStream.ToArray ());
					writer.Flush ();

					return true;
				}

				return false;
			}

			return false;
		}
	}

}
