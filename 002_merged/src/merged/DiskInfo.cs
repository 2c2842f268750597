/*
 * Drives a macOS view that lists search results in one table and shows the calls chosen from them
 * in a second, details table. Each constructor subscribes IncreaseAddin to the selection event of
 * nextLock, the calls table's delegate. SearchCommand reloads the calls table and passes its
 * current selection back through nextLock. Among the overrides, EditOutline and DeleteDomain store
 * calls in addressCount. PublishDisk rebuilds the details table from addressCount and toggles the
 * label, the details view and the export button.
 */
using System.Collections.Generic;
using System;
using AppKit;
using System.Linq;
using norbera.presenter.DataViewModels;
using Foundation;

namespace merged
{
	[Register ("CallsPreviewView")]
	public sealed class DiskInfo : LineLayout<DiskInfo, Call, Call []>, VectorType<Call>
	{
		static DiskInfo ()
		{
			// A static constructor runs once, before the type is first used, so messageToken is
			// set before any instance exists.
			messageToken = MemoryDesigner.PublishResource (146562);
		}

		ConditionLayout generatorHeader = new ConditionLayout ();
		CallHistoryList addressCount = new CallHistoryList ();
		XmlFileCollection reasonInitialized = new XmlFileCollection (false);
		WindowLoader nextLock = new WindowLoader ();
		XmlFileCollection addressInitialized = new XmlFileCollection (false);

		PartitionEditor wrapperID = new PartitionEditor ();

		public DiskInfo ()
		{
			// All three constructors end here, so the handler is attached however the view is
			// created, including loading from a nib through initWithCoder.
			DisableComponent ();
		}

		public DiskInfo (IntPtr handle) : base (handle)
		{
			DisableComponent ();
		}

		[Export ("initWithCoder:")]
		public DiskInfo (NSCoder coder) : base (coder)
		{
			DisableComponent ();
		}

		public void DisableComponent ()
		{
			nextLock.urlInitialized += IncreaseAddin;
		}

		protected override bool SaveDeployment {
			get {
				return true;
			}
		}

		protected override string LoadComponent {
			get {
				return MemoryDesigner.PublishResource (146490);
			}
		}

		protected override string SaveDisk {
			get {
				return MemoryDesigner.PublishResource (146525);
			}
		}

		private void IncreaseAddin (object a, LineResolver<IList<Call []>> b)
		{
			var data = b.Data;
			// Flattens the groups only to count individual calls; e.g. arrays of 3 and 2 calls
			// give 5, while the grouped list is passed on unchanged.
			var childrenCount = data.SelectMany (x => x).Count ();
			PublishIcon (childrenCount, b.Data);
		}

		protected override void ResolveImage (IList<Call> a)
		{
			generatorHeader.UpdateFunction (a);
		}

		protected override void DeleteDomain (IEnumerable<Call []> a)
		{
			// Flattens every array into one, so grouped calls go through the same EditOutline path
			// as plain arrays.
			EditOutline (a.SelectMany (x => x).ToArray ());
		}

		protected override void JoinDrive (IList<Call> a)
		{
			// ForEach is a List method, hence the ToList; each element's selected field is set to
			// true.
			a.ToList ().ForEach (x => x.selected = true);
		}

		protected override void EditOutline (Call [] a)
		{
			// ToArray gives addressCount a new array, so later writes to the caller's array don't
			// reach it.
			addressCount.QuoteBookmark (a.ToArray ());
		}

		protected override void OpenContext ()
		{
			SearchCommand ();
		}

		protected override void PublishDisk (bool a, string b, int d)
		{
			// a hides the label and shows the details view together; e.g. PublishDisk(true, text,
			// 0) hides the label, shows details and disables export because d is not above zero.
			multiselectionLabel.Hidden = a;
			multiselectionLabel.StringValue = b;
			// The details table is rebuilt on every call, before the details view's visibility
			// changes.
			SortXmlFile ();
			detailsView.Hidden = !a;
			exportButton.Enabled = d > 0;
		}

		private void SortXmlFile ()
		{
			// Row count and delegate content both come from addressCount.DisposeOutline, so the
			// table's rows line up with the delegate's items.
			addressInitialized.AddDomain (addressCount.DisposeOutline.Count ());
			wrapperID.JoinSelection (addressCount.DisposeOutline);
			detailsTableView.DataSource = addressInitialized;
			detailsTableView.Delegate = wrapperID;
			detailsTableView.ReloadData ();
		}

		private void SearchCommand ()
		{
			// The count, the delegate's items and the data source must all be set before
			// ReloadData, because the table asks them for rows while reloading.
			var sites = AssistantStack.PublishResource<DeploymentSite> (generatorHeader.AttachClient);
			reasonInitialized.AddDomain (sites.Count ());
			nextLock.LoadActivity (sites);
			callsTableView.DataSource = reasonInitialized;
			callsTableView.Delegate = nextLock;
			callsTableView.ReloadData ();
			// Runs after the reload so the selection is pushed on through nextLock as soon as the
			// rows change, without waiting for a click.
			nextLock.UncheckQueue (callsTableView);
		}

		[Outlet]
		NSTableView callsTableView { get; set; }

		[Outlet]
		NSTableView detailsTableView { get; set; }

		[Outlet]
		NSScrollView detailsView { get; set; }

		[Outlet]
		NSButton exportButton { get; set; }

		[Outlet]
		NSTextField multiselectionLabel { get; set; }

		[Outlet]
		NSSearchField searchBox { get; set; }

		[Outlet]
		NSSearchField searchTextBox { get; set; }

		[Action ("Extract:")]
		void DisableRegistry (NSButton a)
		{
			DoExtract.Invoke ();
		}

		[Action ("searchTextBoxAction:")]
		void ShowControl (NSObject a)
		{
			var searchText = searchTextBox.StringValue;
			// The search text reaches generatorHeader before SearchCommand reads its results back.
			generatorHeader.CloseConfig (searchText, null);
			SearchCommand ();
		}

		void SplitSymbol ()
		{
			// Each outlet is disposed and nulled only if set, so a second call skips them all.
			if (callsTableView != null) {
				callsTableView.Dispose ();
				callsTableView = null;
			}

			if (exportButton != null) {
				exportButton.Dispose ();
				exportButton = null;
			}

			if (searchBox != null) {
				searchBox.Dispose ();
				searchBox = null;
			}

			if (searchTextBox != null) {
				searchTextBox.Dispose ();
				searchTextBox = null;
			}

			if (multiselectionLabel != null) {
				multiselectionLabel.Dispose ();
				multiselectionLabel = null;
			}

			if (detailsView != null) {
				detailsView.Dispose ();
				detailsView = null;
			}

			if (detailsTableView != null) {
				detailsTableView.Dispose ();
				detailsTableView = null;
			}
		}
	}
}
