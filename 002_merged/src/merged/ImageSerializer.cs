/*
 * Drives a table of ViewTable rows. Each cell shows the row's date, time, title or duration,
 * according to its column. Each selection change collects the appointments behind the selected
 * rows and raises ConnectLine with that list. Handlers are swapped in with a lock-free
 * compare-and-swap loop. The handler field starts as a no-op, so it can be invoked without a null
 * check.
 */
using System;
using AppKit;
using System.Linq;
using Foundation;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
namespace merged
{
	#region Source-Delegate
	public sealed class ImageSerializer : FileList <ViewTable>
	{
		static string headerKey;
		static string uriList;
		static string versionInstance;
		static string fontAvailable;
		static string idAvailable;
		Action <IList <norbera.presenter.DataViewModels.Appointment>> variableHandle;
 
		public ImageSerializer ()
		{
			variableHandle += (IList<norbera.presenter.DataViewModels.Appointment> items) => {};
		}
 
		public event Action <IList <norbera.presenter.DataViewModels.Appointment>> ConnectLine {
			add {
				// Retries until no other thread has replaced the handler between the read and the
				// swap, so concurrent subscriptions are not lost.
				var current = variableHandle;
				Action <IList <norbera.presenter.DataViewModels.Appointment>> original;
				do {
					original = current;
					Action <IList <norbera.presenter.DataViewModels.Appointment>> combined = (Action <IList <norbera.presenter.DataViewModels.Appointment>>) Delegate.Combine (original, value);
					current = System.Threading.Interlocked.CompareExchange (ref variableHandle, combined, original);
				} while (current != original);
			}
			remove {
				var current = variableHandle;
				Action <IList <norbera.presenter.DataViewModels.Appointment>> original;
				do {
					original = current;
					Action <IList <norbera.presenter.DataViewModels.Appointment>> combined = (Action <IList <norbera.presenter.DataViewModels.Appointment>>) Delegate.Remove (original, value);
					current = System.Threading.Interlocked.CompareExchange (ref variableHandle, combined, original);
				} while (current != original);
			}
		}
 
		public override void SelectionDidChange (NSNotification notification)
		{
			var setLayout = ((NSTableView) notification.Object);
			var getArguments = setLayout.SelectedRows;
			var selected = new List <norbera.presenter.DataViewModels.Appointment> ();
			for (var index = 0; index < getArguments.Count (); index++) {
				// Selected row indexes are used as positions into dmr, so its order must match the
				// table's rows; with rows 0 and 2 selected, the appointments of the first and
				// third items are sent.
				selected.Add (((IEnumerable <ViewTable>) dmr).ElementAt ((int) getArguments.ElementAt (index)).variableHandle);
			}
			// Runs even when nothing is selected, passing an empty list.
			variableHandle (selected);
		}
 
		protected override NSView FormatMenuItem (NSTableView tableView, NSTableColumn tableColumn, nint row, ViewTable item)
		{
			var text = string.Empty;
			var identifier = item;
			var anyKey = string.Empty;
			// A column that matches none of the four identifiers leaves both the key and the text
			// empty.
			if (tableColumn.Identifier.Equals (WindowSite.FormatMenuItem (144104))) {
				anyKey = WindowSite.FormatMenuItem (144365);
				text = identifier.Date;
			} else if (tableColumn.Identifier.Equals (WindowSite.FormatMenuItem (142738))) {
				anyKey = WindowSite.FormatMenuItem (142761);
				text = identifier.Time;
			} else if (tableColumn.Identifier.Equals (WindowSite.FormatMenuItem (144127))) {
				anyKey = WindowSite.FormatMenuItem (142851);
				text = identifier.Title;
			} else if (tableColumn.Identifier.Equals (WindowSite.FormatMenuItem (143010))) {
				anyKey = WindowSite.FormatMenuItem (143041);
				text = identifier.Duration;
			}
			var cell = base.ConnectLine (tableView, anyKey);
			cell.StringValue = text;
			return cell;
		}
	}
	#endregion
}
