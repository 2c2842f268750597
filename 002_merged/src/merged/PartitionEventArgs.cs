/*
 * Base for a table delegate whose rows are Builder items, some of them non-selectable group
 * headers, each shown as a plain text field. LoadActivity must supply the items before the table
 * asks for rows, since each row index is looked up in that sequence. On each selection change,
 * UncheckQueue reports the selected state of every non-group row to the subclass through
 * AddDomain. It then gathers the items that DeleteBitmap accepts, converts them with UncheckEditor
 * and raises urlInitialized with the result.
 */
using System.Collections.Generic;
using Foundation;
using AppKit;
using System;
using CoreGraphics;
using System.Linq;

namespace merged
{
	public abstract class PartitionEventArgs<A, T1> : NSTableViewDelegate, norbera.services.SymbolStream<A>
	{
		/// <summary>
		/// Starts as an empty delegate, so it can be raised without a null check.
		/// </summary>
		EventHandler<LineResolver<IList<T1>>> urlInitializedHandlers;
		protected IEnumerable<Builder<A>> userDataHandle;
		/// <summary>
		/// Cell identifier used both to reuse views and to tag new ones.
		/// </summary>
		string childOutput;

		protected abstract bool DeleteBitmap (Builder<A> p0);
		protected abstract void AddDomain (Builder<A> p0, bool p1);
		protected abstract IList<T1> UncheckEditor (IList<Builder<A>> p0);

		protected PartitionEventArgs (string a)
		{
			urlInitializedHandlers = delegate { };
			childOutput = a;
		}

		public event EventHandler<LineResolver<IList<T1>>> urlInitialized {
			add {
				// Lock-free add: the swap is retried until no other thread has replaced the
				// handler list between the read and the exchange.
				var handler2 = this.urlInitializedHandlers;
				EventHandler<LineResolver<IList<T1>>> handler3;
				do {
					handler3 = handler2;
					handler2 = System.Threading.Interlocked.CompareExchange (ref this.urlInitializedHandlers, handler3 + value, handler3);
				} while (handler2 != handler3);
			}
			remove {
				var handler2 = this.urlInitializedHandlers;
				EventHandler<LineResolver<IList<T1>>> handler3;
				do {
					handler3 = handler2;
					handler2 = System.Threading.Interlocked.CompareExchange (ref this.urlInitializedHandlers, handler3 - value, handler3);
				} while (handler2 != handler3);
			}
		}

		public override bool IsGroupRow (NSTableView tableView, nint row)
		{
			// The row number indexes the sequence directly, so the table's row count must not
			// exceed its length.
			var item = userDataHandle.ElementAt ((int) row);
			return item.IsGroup;
		}

		public override NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			// MakeView returns a reused cell with this identifier, or null, in which case a
			// borderless, read-only, transparent field is built.
			var d = (NSTextField) tableView.MakeView (childOutput, this);
			if (d == null) {
				d = new NSTextField ();
				d.Identifier = childOutput;
				d.Bordered = false;
				d.Selectable = false;
				d.Editable = false;
				d.BackgroundColor = AppKit.NSColor.FromRgba (0, 0, 0, 0);
			}

			// Set on every call, so reused and new cells look the same.
			d.TextColor = AppKit.NSColor.ControlText;

			var g = userDataHandle.ElementAt ((int) row).Title;
			// A null title shows as empty text.
			d.StringValue = string.IsNullOrEmpty (g) ? string.Empty : g;
			return d;
		}

		public void LoadActivity (IEnumerable<Builder<A>> a)
		{
			userDataHandle = a;
		}

		public override bool ShouldSelectRow (NSTableView tableView, nint row)
		{
			var item = userDataHandle.ElementAt ((int) row);
			return !item.IsGroup;
		}

		public override void SelectionDidChange (NSNotification notification)
		{
			// The notification's object is the table whose selection changed.
			UncheckQueue ((NSTableView) notification.Object);
		}

		public void UncheckQueue (NSTableView a)
		{
			var a1 = a.SelectedRows;
			// Set of selected row indices; e.g. rows [group, x, y] with row 2 selected give {2},
			// leading to AddDomain(x, false) and AddDomain(y, true).
			var b = new HashSet<int> (a1.Select (x => (int) x));

			for (var i = 0; i < a.RowCount; i++) {
				var item = userDataHandle.ElementAt (i);
				if (!item.IsGroup)
					AddDomain (item, b.Contains (i));
			}

			// Only non-group items that DeleteBitmap accepts are converted and sent.
			var identifiers = userDataHandle.Where (x => {
				return !x.IsGroup && DeleteBitmap (x);
			}).ToList ();

			if (identifiers.Count () == 0) {
				identifiers.Where (x => !x.IsGroup).ToList ().ForEach (x => AddDomain (x, true));
			}

			// Raised even when no item qualifies, so subscribers also hear about an empty result.
			urlInitializedHandlers (this, new LineResolver<IList<T1>> (UncheckEditor (identifiers)));
		}
	}
}
