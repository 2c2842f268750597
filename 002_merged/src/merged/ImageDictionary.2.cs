/*
 * A table-view delegate that sizes each row by laying out a view made by the handler at the clip
 * view's current width. It keeps that view, the width and the height in the data source's per-row
 * state. Scrolling or resizing the clip view, or the DockingPaneProvider event, re-measures a band
 * of rows around the viewport and tells the table that their heights changed. GetRowHeight serves
 * cached heights and re-measures only rows that have a row view. The parameterless ResolveTextFile
 * measures from the end upward and then scrolls to the last row.
 */
namespace merged
{
	using System;

	using AppKit;
	using CoreGraphics;
	using Foundation;


	/// <summary>A delegate for an <see cref="T:AppKit.NSTableView"/> that creates its views through a <see cref="T:merged.ServerInfo`2"/></summary>
	/// <remarks>
	/// <para>The heights of the rows are measured by the handler and cached in the <see cref="T:merged.PathTable`1"/>.</para>
	/// <para>None of the <see cref="T:merged.ImageDictionary`2"/> instance methods are safe for use from multiple threads.</para>
	/// </remarks>
	public class ImageDictionary<A, T1> : NSTableViewDelegate where A : NSView where T1 : class
	{
		private readonly ServerInfo<A, T1> handler;

		private readonly PathTable<T1> dataSource;

		private readonly NSTableView table;

		/// <summary>Constructs the object</summary>
		/// <param name="tableView">An <see cref="T:AppKit.NSTableView"/></param>
		/// <param name="handler">A handler for the view inside the table</param>
		/// <param name="dataSource">
		/// <para>A <see cref="T:merged.PathTable`1"/> that holds the items shown in the table</para>
		/// </param>
		public ImageDictionary(NSTableView tableView, ServerInfo<A, T1> handler, PathTable<T1> dataSource)
		{
			this.handler = handler;
			this.dataSource = dataSource;
			this.table = tableView;

			// When the scroll view is a DockingPaneProvider, only its event drives re-measuring,
			// and the clip-view observers below are never registered.
			if (tableView.EnclosingScrollView is DockingPaneProvider)
			{
				(tableView.EnclosingScrollView as DockingPaneProvider).ResolveTextFile += new System.Action(this.OnScrollViewChanged);
				return;
			}
			tableView.EnclosingScrollView.ContentView.PostsFrameChangedNotifications = true;
			NSNotificationCenter.DefaultCenter.AddObserver(
				NSView.FrameChangedNotification,
				x => this.OnClipViewChanged(x),
				tableView.EnclosingScrollView.ContentView);
			tableView.EnclosingScrollView.ContentView.PostsBoundsChangedNotifications = true;
			NSNotificationCenter.DefaultCenter.AddObserver(
				NSView.BoundsChangedNotification,
				x => this.OnClipViewChanged(x),
				tableView.EnclosingScrollView.ContentView);
		}

		private void OnClipViewChanged(NSNotification notification)
		{
			// Measuring starts one visible height above the top, clamped at 0, and continues until
			// three visible heights are summed. For example, a top of 500 and a height of 300
			// starts at y=200 and stops after 900 points of rows.
			var top =
				(nfloat)System.Math.Max(0d, this.table.EnclosingScrollView.ContentView.Bounds.Top - this.table.EnclosingScrollView.ContentView.Bounds.Height);
			var limit = this.table.EnclosingScrollView.ContentView.Bounds.Height * (nfloat)3;
			var rows = new NSMutableIndexSet();
			// A 1x1 rect at y=top hits the single row at that position, so range.Location is the
			// first row to measure.
			NSRange range = this.table.RowsInRect(
				new CGRect(
					(nfloat)0,
					top,
					(nfloat)1,
					(nfloat)1));
			var i = range.Location;
			var count = this.dataSource.GetRowCount(this.table);
			var height = (nfloat)0;
			while (height < limit && i < count)
			{
				rows.Add((nuint)i);
				height += this.ResolveTextFile(this.table, i);
				++i;
			}
			// The table then asks GetRowHeight again for these rows, and each one now returns its
			// freshly stored height.
			this.table.NoteHeightOfRowsWithIndexesChanged(rows);
		}

		/// <summary>
		/// The result is true only when enumerating the table's current row views finds one at this
		/// row index.
		/// </summary>
		private bool HasRowView(nint row)
		{
			var lookup = new ImageDictionary<A, T1>.RowViewLookup();
			lookup.row = row;
			lookup.found = false;
			this.table.EnumerateAvailableRowViews(
				new NSTableViewRowHandler(lookup.Visit));
			return lookup.found;
		}

		private nfloat ContentWidth
		{
			get
			{
				return this.table.EnclosingScrollView.ContentView.Frame.Width;
			}
		}

		/// <summary>
		/// This row view returns null for every animation key, so its changes are not animated;
		/// CoreGetRowView uses it when handler.EditProject is true.
		/// </summary>
		private sealed class NonAnimatedRowView : NSTableRowView
		{
			public NonAnimatedRowView() {}

			public override NSObject AnimationFor(NSString key)
			{
				return null;
			}
		}

		public override NSTableRowView CoreGetRowView(NSTableView tableView, nint row)
		{
			return this.handler.EditProject
				? new ImageDictionary<A, T1>.NonAnimatedRowView()
				: new NSTableRowView();
		}

		private sealed class RowViewLookup
		{
			public nint row;

			public bool found;
			
			public RowViewLookup() {}

			internal void Visit(NSTableRowView rowView, nint index)
			{
				if (this.row == index)
				{
					this.found = true;
				}
			}
		}

		public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			var view =
				this.handler.UncheckPlugin(tableView, tableColumn, this.Self);
			var state =
				this.dataSource.ResolveTextFile(row);
			// When the table supplies a view other than the cached one, setting gu to NaN makes
			// GetRowHeight treat the row as unmeasured.
			if (state.nextLine != view)
			{
				state.gu = nfloat.NaN;
			}
			state.nextLine = view;
			this.handler.ResolveTextFile(view as A, this.dataSource.dzk(row));
			var height =
				this.handler.SplitCommand(view as A, this.ContentWidth);
			return view;
		}

		public override nfloat GetRowHeight(NSTableView tableView, nint row)
		{
			var state =
				this.dataSource.ResolveTextFile(row);
			// A NaN gu falls back to the handler's CheckRegistry default height.
			var height = nfloat.IsNaN(state.gu)
				? this.handler.CheckRegistry
				: state.lastNode;
			// A row is re-measured only when its width changed (NaN always counts as changed) and
			// it currently has a row view. Other rows keep their stale or default height until
			// they are measured elsewhere.
			if (state.gu != this.ContentWidth)
			{
				if (this.HasRowView(row))
				{
					if (state.nextLine == null)
					{
						state.nextLine =
							this.handler.UncheckPlugin(tableView, tableView.TableColumns()[0], this.Self);
						this.handler.ResolveTextFile(state.nextLine as A, this.dataSource.dzk(row));
					}
					state.gu = this.ContentWidth;
					height = state.lastNode =
						this.handler.SplitCommand(state.nextLine as A, state.gu);
				}
			}
			return height;
		}

		/// <summary>
		/// This method always measures. If no view is cached, it creates one from the first column
		/// and fills it, then stores the current width and the height. For rows past the data
		/// source's length, the state is a fresh unstored object and dzk returns the fallback item.
		/// </summary>
		public nfloat ResolveTextFile(NSTableView tableView, nint row)
		{
			var state =
				this.dataSource.ResolveTextFile(row);
			if (state.nextLine == null)
			{
				state.nextLine =
					this.handler.UncheckPlugin(tableView, tableView.TableColumns()[0], this.Self);
				this.handler.ResolveTextFile(state.nextLine as A, this.dataSource.dzk(row));
			}
			state.gu = this.ContentWidth;
			return state.lastNode =
				this.handler.SplitCommand(state.nextLine as A, state.gu);
		}

		public void ResolveTextFile()
		{
			// With no rows, last is -1 and the loop does not run. Otherwise it stops once ten
			// scroll-view heights are summed; a frame of 400 stops after 4000 points.
			var last = this.dataSource.GetRowCount(this.table) - 1;
			var total = (nfloat)0;
			for (var row = last;
				total < this.table.EnclosingScrollView.Frame.Height * (nfloat)10 && (long)row >= 0;)
			{
				var height = this.ResolveTextFile(this.table, row--);
				total += height;
			}
			this.table.ReloadData();
			this.table.ScrollRowToVisible(last);
			this.table.ReloadData();
		}

		private void OnScrollViewChanged()
		{
			// The notification is not read, so null is passed.
			this.OnClipViewChanged(null);
		}
	}
}
