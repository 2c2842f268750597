/*
 * Sizes table rows by measuring cell views and caching each row's view, width and height in the
 * ProjectInfo entries that PathConverter keeps. GetViewForItem gets a view from the handler,
 * records it on the row's entry and fills it with the row's item. GetRowHeight reuses the cached
 * height unless the width no longer matches the content width and the row currently has a row
 * view, in which case it measures again. Scrolling or resizing remeasures a band of rows and tells
 * the table their heights changed. CopyAddin() with no arguments pre-measures rows from the end,
 * then reloads and scrolls to the last row.
 */
using System;
using AppKit;
using Foundation;
using CoreAnimation;
using CoreGraphics;
using Newtonsoft.Json;

namespace merged
{
		public class ActivatorDictionary<A,T1> :  NSTableViewDelegate where A : NSView where T1 : class 
		{
		
		/// <summary>
		/// Supplies cell views, fills them with items and measures them for a given width.
		/// </summary>
		readonly ContextScope<A,T1> cellHandler ;
		readonly PathConverter<T1> dataSource;
	
		readonly NSTableView collView;

		public ActivatorDictionary (NSTableView tableView , ContextScope<A,T1> handler, PathConverter<T1> source) {
				
			
			cellHandler = handler;
			dataSource = source;
			

			collView = tableView; 

			// An ActivatorScope scroll view raises its own event, so frame and bounds
			// notifications are only observed otherwise.
			if (collView.EnclosingScrollView is ActivatorScope) {
				((ActivatorScope)collView.EnclosingScrollView).ToggleRegistry  += OnContentReloaded;

			} else {
				
				// Frame and bounds changes of the clip view both run OnScrollChanged, so both
				// resizing and scrolling trigger remeasurement.
				this.collView.EnclosingScrollView.ContentView.PostsFrameChangedNotifications = true;

				var frameNotify = NSNotificationCenter.DefaultCenter.AddObserver (NSView.FrameChangedNotification, this.OnScrollChanged, this.collView.EnclosingScrollView.ContentView);
				this.collView.EnclosingScrollView.ContentView.PostsBoundsChangedNotifications = true;

				var boundsNotify = NSNotificationCenter.DefaultCenter.AddObserver (NSView.BoundsChangedNotification, this.OnScrollChanged, this.collView.EnclosingScrollView.ContentView);


			}
		}
		private void OnScrollChanged (NSNotification notif) {
			// Measuring starts one viewport above the visible top, clamped at 0. For example, with
			// Top 1000 and Height 400, start is 600. The end value is a height budget rather than
			// a position: here it is 1200, so with 50-point rows about 24 rows are measured.
			nfloat start = (nfloat)Math.Max (0, this.collView.EnclosingScrollView.ContentView.Bounds.Top - this.collView.EnclosingScrollView.ContentView.Bounds.Height);
			nfloat end = this.collView.EnclosingScrollView.ContentView.Bounds.Height * 3;

			NSMutableIndexSet toNotify = new NSMutableIndexSet ();
			// A 1x1 rect at y = start picks out the row under that point, and measuring begins at
			// that row.
			nint start_index = this.collView.RowsInRect (new CGRect ((nfloat)0, start, (nfloat)1, (nfloat)1)).Location;
			nint count = dataSource.GetRowCount (this.collView);
			nfloat height = 0;


			
			while (height < end && start_index < count) {
				toNotify.Add ((nuint)start_index); 
				height += this.CopyAddin (this.collView, start_index); 
				start_index++;
			}

	
			// Only the rows collected above are re-queried, and this runs GetRowHeight for each of
			// them.
			this.collView.NoteHeightOfRowsWithIndexesChanged (toNotify);
		}
		/// <summary>
		/// True only if the table currently holds a row view for this row.
		/// </summary>
		private bool IsRowAvailable (nint row_id) {
			var result = new RowHeightCheckBlock { rowIndex = row_id, wrappedRowPresenting = false }; 

			collView.EnumerateAvailableRowViews (result.CheckRow);

			return result.wrappedRowPresenting;
		}
		    /// <summary>
		    /// The clip view's width is used both as the measuring width and as the value that
		    /// decides whether cached heights are stale.
		    /// </summary>
		    private nfloat ContentWidth { get { return this.collView.EnclosingScrollView.ContentView.Frame.Width; } 
			
			}

		/// <summary>
		/// When OrderImage is false, rows use StaticRowView, which has no animations.
		/// </summary>
		public override NSTableRowView CoreGetRowView(NSTableView tableView, nint row){

			NSTableRowView table; 

			if (cellHandler.OrderImage) {
				table = new NSTableRowView ();
			} else {
				table = new StaticRowView ();
			}

			return table;
		}
	    public override NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint row) {
			NSView view = cellHandler.DisconnectComponent(tableView, tableColumn, this.Self);
			var sizeRequest = dataSource.CopyAddin(row);
			// A different view than the one recorded marks the entry with NaN, so GetRowHeight
			// measures the row again.
			if (sizeRequest.activeQuery != view) {
				sizeRequest.ww = nfloat.NaN;
			}
			sizeRequest.activeQuery = view;
			cellHandler.CopyAddin(view as A, dataSource.dal(row));
		
			nfloat height = cellHandler.GenerateTemplate (view as A, this.ContentWidth);
				

		

		
			return view;
		}
		public override nfloat GetRowHeight (NSTableView tableView, nint row) {
			var sizeRequest = dataSource.CopyAddin(row);
			// A NaN marker means no valid measurement yet, so the handler's default height is
			// used. Because NaN never equals the content width, the check below then measures the
			// row if it has a row view.
			var height =  nfloat.IsNaN (sizeRequest.ww) ? cellHandler.DisconnectTreeNode : sizeRequest.lineAvailable;
		

			
			if (sizeRequest.ww != this.ContentWidth ) {
				var result = this.IsRowAvailable (row);

				if (result) {
					if (sizeRequest.activeQuery == null) {
						// Rows that have no recorded view borrow one for the first column.
						sizeRequest.activeQuery = cellHandler.DisconnectComponent (tableView, tableView.TableColumns ()[0], this.Self);
						cellHandler.CopyAddin (sizeRequest.activeQuery as A , dataSource.dal(row));
					}
			
				sizeRequest.ww = this.ContentWidth;
					height = sizeRequest.lineAvailable = cellHandler.GenerateTemplate(sizeRequest.activeQuery as A , sizeRequest.ww);
	
                }
			}
			return height;
		}
		    /// <summary>
		    /// Measures the row unconditionally and stores both the width and the resulting height
		    /// on the row's entry.
		    /// </summary>
		    public nfloat CopyAddin(NSTableView view, nint row)
	    {
		    var sizeRequest = dataSource.CopyAddin(row);
			if (sizeRequest.activeQuery == null)
			{
				sizeRequest.activeQuery = cellHandler.DisconnectComponent(view, view.TableColumns()[0], this.Self);
				cellHandler.CopyAddin(sizeRequest.activeQuery as A , dataSource.dal(row));
			}

			sizeRequest.ww = this.ContentWidth;
			return sizeRequest.lineAvailable = cellHandler.GenerateTemplate(sizeRequest.activeQuery as A , sizeRequest.ww);
	    }

		public void CopyAddin ()
		{
			nint end_row = this.dataSource.GetRowCount (this.collView) - 1;
			nfloat height = 0;

			// Heights are measured backwards from the last row until they total ten scroll-view
			// heights. For example, a 300-point frame gives a 3000-point budget, or the loop stops
			// at row 0.
			while (height < this.collView.EnclosingScrollView.Frame.Height*10 && end_row >= 0)
				height += this.CopyAddin (this.collView, end_row--);

			this.collView.ReloadData ();
			this.collView.ScrollRowToVisible (dataSource.GetRowCount (this.collView) -1);
			this.collView.ReloadData ();
		}
		/// <summary>
		/// Handler for the ActivatorScope event. It passes null because OnScrollChanged ignores the
		/// notification.
		/// </summary>
		void OnContentReloaded () {
			OnScrollChanged (null);
		}

            private sealed class StaticRowView : NSTableRowView
	        {

		        /// <summary>
		        /// Returning null for every key means the row view runs no animations.
		        /// </summary>
		        public override NSObject AnimationFor(NSString key) => null;
	        }



		/// <summary>
		/// Carries the row index and a flag into the enumeration callback, because the callback
		/// only receives each row view and its index.
		/// </summary>
		private sealed class RowHeightCheckBlock {
			internal nint rowIndex;
			public bool wrappedRowPresenting;

			public void CheckRow (NSTableRowView rowView, nint row) {
				if (this.rowIndex == row) {
					this.wrappedRowPresenting = true;
				}
			}


		}
		}

	


}
