/*
 * Drives a table of MenuSerializer rows that hold browser history. Time and title columns get
 * plain text cells. The URL column gets an ActivityProvider link view, whose managerAvailable
 * event leads to ProjectSettings.fgu with the URL. A selection change gathers the Source history
 * entries of the selected rows and raises ConnectLine with them, using the same lock-free handler
 * swap and no-op starting handler as the appointment table.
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
	public sealed class StoreSite : FileList <MenuSerializer>
	{
		static string headerKey;
		static string uriList;
		static string versionInstance;
		Action <IList <norbera.presenter.DataViewModels.BrowserHistory>> variableHandle;
 
		public StoreSite ()
		{
			variableHandle += (IList<norbera.presenter.DataViewModels.BrowserHistory> items) => {};
		}
 
		public event Action <IList <norbera.presenter.DataViewModels.BrowserHistory>> ConnectLine {
			add {
				// Compare-and-swap loop: if another thread changed the handler after it was read,
				// the combine is redone on the newer value.
				var current = variableHandle;
				Action <IList <norbera.presenter.DataViewModels.BrowserHistory>> original;
				do {
					original = current;
					Action <IList <norbera.presenter.DataViewModels.BrowserHistory>> combined = (Action <IList <norbera.presenter.DataViewModels.BrowserHistory>>) Delegate.Combine (original, value);
					current = System.Threading.Interlocked.CompareExchange (ref variableHandle, combined, original);
				} while (current != original);
			}
			remove {
				var current = variableHandle;
				Action <IList <norbera.presenter.DataViewModels.BrowserHistory>> original;
				do {
					original = current;
					Action <IList <norbera.presenter.DataViewModels.BrowserHistory>> combined = (Action <IList <norbera.presenter.DataViewModels.BrowserHistory>>) Delegate.Remove (original, value);
					current = System.Threading.Interlocked.CompareExchange (ref variableHandle, combined, original);
				} while (current != original);
			}
		}
 
		public override void SelectionDidChange (NSNotification notification)
		{
			var setLayout = ((NSTableView) notification.Object);
			var getArguments = setLayout.SelectedRows;
			var selected = new List <norbera.presenter.DataViewModels.BrowserHistory> ();
			for (var index = 0; index < getArguments.Count (); index++) {
				// Row indexes select items of dmr by position, so dmr must stay in table row
				// order.
				selected.Add (((IEnumerable <MenuSerializer>) dmr).ElementAt ((int) getArguments.ElementAt (index)).Source);
			}
			variableHandle (selected);
		}
 
		protected override NSView FormatMenuItem (NSTableView tableView, NSTableColumn tableColumn, nint row, MenuSerializer item)
		{
			var text = string.Empty;
			var identifier = item;
			var anyKey = string.Empty;
			var isLink = false;
			if (tableColumn.Identifier.Equals (WindowSite.FormatMenuItem (142738))) {
				anyKey = WindowSite.FormatMenuItem (144584);
				text = identifier.Time;
			} else if (tableColumn.Identifier.Equals (WindowSite.FormatMenuItem (144127))) {
				anyKey = WindowSite.FormatMenuItem (144663);
				text = identifier.Title;
			} else if (tableColumn.Identifier.Equals (WindowSite.FormatMenuItem (144742))) {
				anyKey = WindowSite.FormatMenuItem (144763);
				text = identifier.Url;
				isLink = true;
			}
			if (!isLink) {
				var cell = base.ConnectLine (tableView, anyKey);
				cell.StringValue = text;
				return cell;
			}
			// Reuses a view registered under the key when the table has one, otherwise creates a
			// new ActivityProvider; a reused view of another type makes the cast throw.
			var linkView = (ActivityProvider) tableView.MakeView (anyKey, this) ?? new ActivityProvider ();
			// With an empty URL the view is returned without new content or a new handler.
			if (!string.IsNullOrEmpty (text)) {
				linkView.UncheckEditor (ActivityProvider.UpdateFunction (false, false, true, WindowSite.FormatMenuItem (758)) + WindowSite.FormatMenuItem (144826) + text + WindowSite.FormatMenuItem (117574), true, null);
				// Shared by this cell's handler: it is built on the first managerAvailable firing
				// and reused on later ones instead of being recreated.
				LineLayout openLink = null;
				linkView.managerAvailable += (address) => {
					if (openLink == null) {
						openLink = new LineLayout (() => {
							string project;
							try {
								// UriBuilder adds the http scheme to text that has none; text it
								// cannot parse is passed on unchanged.
								project = new UriBuilder (text).Uri.ToString ();
							} catch (UriFormatException) {
								project = text;
							}
							ProjectSettings.fgu (project);
						});
					}
					EditorOptions.ThreadHandler.CheckPage (openLink);
				};
				// The link is limited to one truncated line only when ClientTable.variableHandle
				// is at least the version parsed from this string.
				if (ClientTable.variableHandle >= new System.Version (WindowSite.FormatMenuItem (140959))) {
					linkView.TextContainer.MaximumNumberOfLines = (nuint) (byte) 1;
					linkView.TextContainer.LineBreakMode = NSLineBreakMode.TruncatingTail;
				}
			}
			return linkView;
		}
	}
	#endregion
}
