/*
 * Fills a details panel from a DetailsVM: it sets the title, then either loads an image through
 * the image loader or shows a one-letter substitute, and lays out label/value pairs in two
 * 250-point columns of 17-point rows inside detailsBox. Each value field is tied to its
 * ObservableDetailVM by a DetailBinding, so a property change refreshes the text. When a wider
 * label arrives, the column's label width grows and value fields already placed in that column
 * shift right. FormDesigner, a table delegate, runs the selected row's action and raises
 * SelectionCleared when no row is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using AppKit;
using norbera.presenter;

namespace merged
{
	[Register ("BackupDetailsController")]
	public sealed class ConnectionType : NSViewController
	{
		Action downloadClicked;

		int row;
		int column;
		List<NSTextField> [] columnValues;
		nfloat [] columnLabelWidths;

		BitmapScope<byte[]> imageLoader;

		[Outlet]
		NSButton btnDownload { get; set; }

		[Outlet]
		NSView detailsBox { get; set; }

		[Outlet]
		NSLayoutConstraint detailsHeightConstraint { get; set; }

		[Outlet]
		NSImageView imgBadge { get; set; }

		[Outlet]
		NSImageView imgDevice { get; set; }

		[Outlet]
		NSTextField substFrame { get; set; }

		[Outlet]
		NSTextField substText { get; set; }

		[Outlet]
		NSTextField title { get; set; }

		public ConnectionType (IntPtr a)
			: base (a)
		{
			// Starting with an empty delegate lets OnDownloadActivated invoke downloadClicked with
			// no null check.
			downloadClicked = () => { };

			Initialize ();
		}

		[Export ("initWithCoder:")]
		public ConnectionType (NSCoder a)
			: base (a)
		{
			downloadClicked = () => { };

			Initialize ();
		}

		void Initialize ()
		{
		}

		public void SetDownloadVisible (bool a)
		{
			btnDownload.Hidden = !a;
		}

		/// <summary>
		/// Each accessor combines or removes the handler, then stores the result only if the field
		/// still holds the value it read, retrying otherwise, so concurrent subscribers do not
		/// overwrite each other.
		/// </summary>
		public event Action DownloadClicked {
			add {
				Action b;
				var d = downloadClicked;
				do {
					b = d;
					var e = (Action)System.Delegate.Combine (b, value);
					d = System.Threading.Interlocked.CompareExchange (ref downloadClicked, e, b);
				} while (d != b);
			}
			remove {
				Action b;
				var d = downloadClicked;
				do {
					b = d;
					var e = (Action)System.Delegate.Remove (b, value);
					d = System.Threading.Interlocked.CompareExchange (ref downloadClicked, e, b);
				} while (d != b);
			}
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			btnDownload.Activated += OnDownloadActivated;
			// OnImageLoaded is the callback that receives the bytes requested through
			// ResolveTextFile in the Details setter.
			imageLoader = new BitmapScope<byte[]> (this, OnImageLoaded, null);
		}

		public DetailsVM Details {
			set {
				title.StringValue = value.title;

				var bf = value.image;
				// With an image, the letter placeholder is hidden; without one, any old device
				// image is cleared and the placeholder shows the first character of the name,
				// uppercased.
				if (bf != null) {
					substText.Hidden = substFrame.Hidden = true;

					imageLoader.ResolveTextFile (value.image);
				} else {
					imgDevice.Image = null;
					substText.Hidden = substFrame.Hidden = false;

					var name = value.Details.ContainsKey (MenuScope.ResolveTextFile (6880))
						? value.Details [MenuScope.ResolveTextFile (6880)].Value as string
						: null;
					substText.StringValue = (name ?? MenuScope.ResolveTextFile (112271)).ToUpper ().First ().ToString ();
				}

				// Layout state must be reset before any AddDetail call, because row, column and
				// the width tables carry over from the previous model.
				ClearDetails();

				// The None model ends here with an empty details box, though its title and image
				// have already been applied.
				if (value == DetailsVM.None) {
					return;
				}

				// Two details share a row, 17 points each: 5 details give ceil(2.5) = 3 rows, so
				// 51 points.
				var b = (nfloat)Math.Ceiling (value.Details.Count() / 2.0) * 17;
				detailsHeightConstraint.Constant = b;
				foreach (var s in value.Details) {
					// The key matching that one resolved string starts a row of its own, and
					// details without an action become selectable plain labels.
					AddDetail (b, s.Key, s.Value, s.Value.Action, s.Key == MenuScope.ResolveTextFile (9115), s.Value.Action == null);
				}
			}
		}

		void ClearDetails ()
		{
			foreach (var by in detailsBox.Subviews) {
				by.RemoveFromSuperview ();
			}

			row = 0;
			column = 0;
			// Two entries, one per column; a label width of -1 marks a column with no label
			// measured yet.
			columnValues = new List<NSTextField> [2];
			for (var d = 0; d < columnValues.Length; d++) {
				columnValues [d] = new List<NSTextField> ();
			}
			columnLabelWidths = new nfloat [2];
			for (var e = 0; e < columnLabelWidths.Length; e++) {
				columnLabelWidths [e] = -1;
			}
		}

		/// <summary>
		/// The y position counts down from the total height a, so row 0 sits at a - 17; with a =
		/// 51, row 1 lands at y = 17.
		/// </summary>
		NSTextField AddDetail (double a, string b, ObservableDetailVM d, Action e = null, bool i = false, bool s = false)
		{
			var l = new DetailBinding ();

			l.action = e;
			l.name = b;
			l.detail = d;

			int k = column * 250;

			double m = a - 17;
			// A new row starts when both columns are full, or when a full-row detail would
			// otherwise follow something in the same row.
			if (column >= 2 || i && column != 0) {
				row++;
				column = 0;
			}

			m = (a - row * 17) - 17;
			k = column * 250;
			var n = CreateLabel (new CGRect (k, m, 80, 17));
			n.Font = NSFont.BoldSystemFontOfSize (NSFont.SystemFontSize);
			n.StringValue = l.name + MenuScope.ResolveTextFile (2489);
			n.SizeToFit ();
			detailsBox.AddSubview (n);

			// The column width is updated before the value frame is built, so its x offset uses
			// the widest label seen so far in this column.
			UpdateColumnWidth (column, n.Frame.Width);

			var o = new CGRect (k + columnLabelWidths [column], m, columnLabelWidths [column], 17);

			l.valueField = null;

			// Entries with an action get a RegistryContext whose ResolveTextFile event runs the
			// action; other entries get a plain label.
			if (l.action == null) {
				l.valueField = CreateLabel (o, s);
			} else {
				l.valueField = new RegistryContext (o);

				((RegistryContext)(l.valueField)).ResolveTextFile += l.InvokeAction;

				ConfigureLabel (l.valueField, false);
			}

			l.refresh = l.Refresh;

			// The PropertyChanged subscription keeps the binding object reachable after this
			// method returns.
			l.detail.PropertyChanged += l.OnDetailChanged;

			// The first refresh fills the text so that the SizeToFit call below measures real
			// content.
			l.refresh.Invoke ();

			l.valueField.SizeToFit ();

			// Recording the field lets UpdateColumnWidth shift it if a later label in this column
			// is wider.
			columnValues [column].Add (l.valueField);

			detailsBox.AddSubview (l.valueField);

			column++;

			if (i) {
				row++;
			}

			return l.valueField;
		}

		class DetailBinding {
			public Action action;
			public NSTextField valueField;
			public string name;
			public ObservableDetailVM detail;
			public Action refresh;

			internal void InvokeAction() {
				action ();
			}

			internal void Refresh() {
				// A null result from Editor.ResolveTextFile shows as an empty string.
				valueField.StringValue = Editor.ResolveTextFile (name, detail?.Value) ?? "";
			}

			internal void OnDetailChanged(object a, System.ComponentModel.PropertyChangedEventArgs b) {
				IconStream.ResolveTextFile (refresh);
			}
		}

		/// <summary>
		/// If the width is unset or smaller than b, it becomes b and existing value fields move
		/// right by the difference: going from 60 to 75 shifts each of them 15 points.
		/// </summary>
		void UpdateColumnWidth (int a, nfloat b)
		{
			var d = columnLabelWidths [a];
			if (d == -1 || b > d) {
				columnLabelWidths [a] = b;

				if (d != -1) {
					foreach (var e in columnValues [a]) {
						var i = e.Frame;
						i.X += (b - d);
						e.Frame = i;
					}
				}
			}
		}

		NSTextField CreateLabel (CGRect a, bool b = false)
		{
			var d = new NSTextField (a);
			ConfigureLabel (d, b);
			return d;
		}

		void ConfigureLabel (NSTextField a, bool b = false)
		{
			a.Editable = false;
			a.Selectable = b;
			a.Bezeled = false;
			a.DrawsBackground = false;
		}

		public new OptionsToken View {
			get { return (OptionsToken)base.View; }
		}

		void ReleaseDesignerOutlets ()
		{
			if (btnDownload != null) {
				btnDownload.Dispose ();
				btnDownload = null;
			}

			if (detailsBox != null) {
				detailsBox.Dispose ();
				detailsBox = null;
			}

			if (detailsHeightConstraint != null) {
				detailsHeightConstraint.Dispose ();
				detailsHeightConstraint = null;
			}

			if (imgDevice != null) {
				imgDevice.Dispose ();
				imgDevice = null;
			}

			if (title != null) {
				title.Dispose ();
				title = null;
			}

			if (substFrame != null) {
				substFrame.Dispose ();
				substFrame = null;
			}

			if (substText != null) {
				substText.Dispose ();
				substText = null;
			}

			if (imgBadge != null) {
				imgBadge.Dispose ();
				imgBadge = null;
			}
		}

		void OnDownloadActivated (object a, EventArgs b)
		{
			downloadClicked ();
		}

		void OnImageLoaded (byte[] a)
		{
			// Null bytes load a fallback image from FormScope.SaveAddin in place of the device
			// image.
			imgDevice.Image = a != null
				? new NSImage (NSData.FromArray (a))
				: FormScope.SaveAddin (MenuScope.ResolveTextFile (110923), MenuScope.ResolveTextFile (23515));
		}
	}

	sealed class FormDesigner : NSTableViewDelegate
	{
		Action selectionCleared;
		public FormDesigner ()
		{
			selectionCleared = () => { };
		}

		public event Action SelectionCleared {
			add {
				Action b;
				var d = selectionCleared;
				do {
					b = d;
					var e = (Action)System.Delegate.Combine (b, value);
					d = System.Threading.Interlocked.CompareExchange (ref selectionCleared, e, b);
				} while (d != b);
			}
			remove {
				Action b;
				var d = selectionCleared;
				do {
					b = d;
					var e = (Action)System.Delegate.Remove (b, value);
					d = System.Threading.Interlocked.CompareExchange (ref selectionCleared, e, b);
				} while (d != b);
			}
		}

		public override NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			var a = (tableView.DataSource as DialogAttribute).ResolveTextFile (row);
			// The cell view comes from the table, keyed by the column identifier; it is filled
			// only when the data source has an item for the row.
			var b = tableView.MakeView (tableColumn.Identifier, Self);

			if (a != null) {
				(b as AspectType).ResolveTextFile (a);
			}

			return b;
		}

		public override nfloat GetRowHeight (NSTableView tableView, nint row)
		{
			return 28;
		}

		public override bool ShouldSelectRow (NSTableView tableView, nint row)
		{
			var a = (tableView.DataSource as DialogAttribute).ResolveTextFile (row);
			// Only rows whose item has a cih action can be selected.
			return a != null && a.cih != null;
		}

		public override void SelectionDidChange (NSNotification notification)
		{
			var a = notification.Object as NSTableView;

			// A SelectedRow below zero means the selection was cleared.
			if (a.SelectedRow < 0) {
				selectionCleared ();

				return;
			}

			var row = (a.DataSource as DialogAttribute).ResolveTextFile (a.SelectedRow);
			if (row != null) {
				row.cih ();
			}
		}
	}
}
