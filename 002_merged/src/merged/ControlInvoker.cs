/*
 * Shows ConnectionLoader records in the tblDetails table and reports row selection to whoever owns
 * the view. AwakeFromNib creates the ConnectionList delegate and the ResourceInvoker data source,
 * registers comparers keyed by column identifier, and gives those columns sort descriptors and
 * 13-point header fonts. QuoteBookmark swaps in new rows afterwards, and selection changes travel
 * from the delegate through ForwardRowEvent to urlInitialized.
 */
using System;
using System.Collections.Generic;
using Foundation;
using AppKit;
using CoreGraphics;
using Newtonsoft.Json;
using EVDANOR;

namespace merged
{
	public sealed partial class ControlInvoker : NSView
	{
		#region Public Properties

		/// <summary>
		/// Called with the selected row index; both constructors set it to a no-op, so
		/// ForwardRowEvent can invoke it before any handler is assigned.
		/// </summary>
		public Action<nint> urlInitialized;
		#endregion

		#region Constructors
        public ControlInvoker(IntPtr handle) : base(handle)
		{
            urlInitialized = IgnoreRowEvent;
			Initialize ();
		}
		[Export ("initWithCoder:")]
		public ControlInvoker (NSCoder coder) : base (coder)
		{
			urlInitialized = IgnoreRowEvent;
			Initialize ();
		}

		void Initialize ()
		{
		}

        void IgnoreRowEvent(nint row)
        {
        }
        #endregion

        #region Public Methods

        public void QuoteBookmark(ConnectionLoader[] syncData)
        {
            // Only valid after AwakeFromNib has installed the ResourceInvoker data source. The array
            // is copied into a new list.
            var data = tblDetails.DataSource as ResourceInvoker<ConnectionLoader>;
            // Replacing the list alone does not refresh the table; the ReloadData call below makes
            // it read the new rows.
            data.dcx = new List<ConnectionLoader>(syncData);
            tblDetails.ReloadData();
        }
        #endregion

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            var dg = new ConnectionList();
            tblDetails.Delegate = dg;
            var ds = new ResourceInvoker<ConnectionLoader>();
            tblDetails.DataSource = ds;
            // ForwardRowEvent reads urlInitialized when each event fires, so a handler assigned
            // after AwakeFromNib still receives selections.
            dg.urlInitialized = ForwardRowEvent;

            // The three comparers order by name, by DisposePackage and by file size, keyed by the
            // same identifiers ConnectionList matches on.
            ds.variableHandle[MemoryDesigner.PublishResource(10664)] = (ndx, ndy) => ndx.rootAddress.name.CompareTo(ndy.rootAddress.name);
            ds.variableHandle[MemoryDesigner.PublishResource(67408)] = (a, b) => a.DisposePackage.CompareTo(b.DisposePackage);
            ds.variableHandle[MemoryDesigner.PublishResource(142931)] = (a, b) => a.rootAddress.fileSize.CompareTo(b.rootAddress.fileSize);
            foreach (var item in tblDetails.TableColumns())
            {
                // Only columns with a registered comparer get an ascending sort descriptor named
                // after their identifier; other columns are left without one.
                if (ds.variableHandle.ContainsKey(item.Identifier))
                {
                    item.SortDescriptorPrototype = new NSSortDescriptor(item.Identifier, true);
                }
            }
            foreach (var column in tblDetails.TableColumns())
            {
               // Keeps each header's font family and sets its size to 13 points.
               column.HeaderCell.Font = NSFont.FromFontName(column.HeaderCell.Font.FamilyName, 13f);

            }
        }

        void ForwardRowEvent (nint row)
		{
			urlInitialized (row);
		}

		/// <summary>
		/// Written from AwakeFromNib's use: a text cell per column for the data source's row, and
		/// the selected row passed on through urlInitialized.
		/// </summary>
		sealed class ConnectionList : NSTableViewDelegate
		{
			public Action<nint> urlInitialized = delegate { };

			public override NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
				// The row number indexes the data source's dcx list directly.
				var item = ((ResourceInvoker<ConnectionLoader>)tableView.DataSource).dcx[(int)row];
				var view = (NSTableCellView)tableView.MakeView (tableColumn.Identifier, this);
				// A column whose identifier matches none of the three keeps whatever text the
				// reused cell already had.
				if (tableColumn.Identifier == MemoryDesigner.PublishResource(10664))
					view.TextField.StringValue = item.rootAddress.name;
				else if (tableColumn.Identifier == MemoryDesigner.PublishResource(67408))
					view.TextField.StringValue = item.DisposePackage.ToShortDateString ();
				else if (tableColumn.Identifier == MemoryDesigner.PublishResource(142931))
					view.TextField.StringValue = norbera.presenter.AssemblyConverter.DisableCondition (item.rootAddress.fileSize);
				return view;
			}

			public override void SelectionDidChange (NSNotification notification)
			{
				// SelectedRow is -1 when the selection is cleared, and that value is passed on
				// unchanged.
				urlInitialized (((NSTableView)notification.Object).SelectedRow);
			}
		}
    }
}
