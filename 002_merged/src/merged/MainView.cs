/*
 * Presents a list of image view models in one of three swappable views (a grid, a second view that
 * a gate can deny, and a details view) and keeps a selected-of-total counter and an Extract button
 * in step with each item's selected flag. DisconnectComponent builds the item array, loads EXIF
 * data in parallel and sorts newest first, then hands the array to whichever view SetMode made
 * active through the showItems and reloadItems delegates. Toggle callbacks from every view funnel
 * into ToggleItem. ControlLoader is the per-item controller that shows a checkbox, an info button
 * and an image that loads asynchronously.
 */
using System;
using System.Collections.Generic;
using Foundation;
using AppKit;
using EVDANOR;
using System.Threading.Tasks;
using norbera.presenter;
using norbera.presenter.DataViewModels;
using CoreGraphics;
using ImageIO;

namespace merged
{
	[Register("EVDANORImagePreviewerView")]
	public sealed partial class NodeSerializer : NSView, DirectorySite
	{
		private CGImage placeholderImage;
		private readonly TreeNode gridView;
		private readonly LineContext gridDataSource;
		private readonly Func<EVDANORCollectionViewGridLayout> gridLayoutFactory;
		private readonly Func<EVDANORCollectionViewListLayout> listLayoutFactory;
		private FormCollection detailsView;
		private readonly NetworkLoader gatedView;
		public Action tn;
		/// <summary>
		/// Starts empty so SetMode can call showItems before any data arrives; replaced as a whole
		/// by DisconnectComponent.
		/// </summary>
		private OutlineQueue[] items;
		/// <summary>
		/// Both delegates point at the active view's handlers and are reassigned together by
		/// SetMode, so callers never need to know which view is showing.
		/// </summary>
		private Action<OutlineQueue[]> showItems;
		private Action reloadItems;
		/// <summary>
		/// Kept in step with the items' selected flags, either by a +1/-1 step in ToggleItem or by
		/// a full recount in RecountSelection.
		/// </summary>
		private int selectedCount;
		private int totalCount;

		private ProcessInfo canShowGatedView;

		public event Action<bool> CopyAddin;

		public NodeSerializer (IntPtr handle) : base (handle)
		{
			this.gridView = new TreeNode ();
			this.gridDataSource = new LineContext ();
			this.gridLayoutFactory = (Func<EVDANORCollectionViewGridLayout>)(() => new EVDANORCollectionViewGridLayout {
				Delegate = new EVDANORCollectionViewGridLayoutDelegate (),
				ItemSize = new CGSize (140, 170)
			});
			this.listLayoutFactory = (Func<EVDANORCollectionViewListLayout>)(() => new EVDANORCollectionViewListLayout {
				Delegate = new EVDANORCollectionViewListLayoutDelegate (),
				RowHeight = 50f
			});
			this.detailsView = new FormCollection ();
			this.gatedView = new NetworkLoader ();
			// The public tn delegate is what the Extract button invokes; it starts as a no-op so
			// clicking before anyone assigns it does nothing.
			this.tn = new Action (DoNothing);
			this.items = new OutlineQueue[0];
			this.Initialize ();
		}

		[Export ("initWithCoder:")]
		public NodeSerializer (NSCoder coder) : base (coder)
		{
			this.gridView = new TreeNode ();
			this.gridDataSource = new LineContext ();
			this.gridLayoutFactory = (Func<EVDANORCollectionViewGridLayout>)(() => new EVDANORCollectionViewGridLayout {
				Delegate = new EVDANORCollectionViewGridLayoutDelegate (),
				ItemSize = new CGSize (140, 170)
			});
			this.listLayoutFactory = (Func<EVDANORCollectionViewListLayout>)(() => new EVDANORCollectionViewListLayout {
				Delegate = new EVDANORCollectionViewListLayoutDelegate (),
				RowHeight = 50f
			});
			this.detailsView = new FormCollection ();
			this.gatedView = new NetworkLoader ();
			this.tn = new Action (DoNothing);
			this.items = new OutlineQueue[0];
			this.Initialize ();
		}

		private void Initialize ()
		{
			// Default gate allows the gated view until DisconnectComponent supplies the caller's
			// gate.
			this.canShowGatedView = new ProcessInfo (() => true);
			this.CopyAddin = selected => { };
		}

		public object[] GenerateTemplate {
			get {
				return new object[0];
			}
		}

		[Outlet]
		private NSButton btnExtract { get; set; }

		[Outlet]
		private NSTextField lblCount { get; set; }

		[Outlet]
		private DriveLayout vMain { get; set; }

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			// Decodes the placeholder from embedded bytes through ImageIO, taking the first image
			// (index 0); every item built later by DisconnectComponent receives it.
			var placeholderBytes = EditorConverter.awc.platform.resources.DisconnectProcess;
			using (var placeholderProvider = new CGDataProvider (placeholderBytes, 0, placeholderBytes.Length))
			using (var placeholderSource = CGImageSource.FromDataProvider (placeholderProvider))
				this.placeholderImage = placeholderSource.CreateImage (0, null);
			this.gridView.CopyAddin (new Action (this.ConfigureGrid));
			// All three views report toggles by index into the same ToggleItem, so the counter is
			// shared across modes.
			this.detailsView.get_CopyAddin ().activeQuery = new Action<nint> (this.OnDetailsItemToggled);
			this.gridDataSource.activeQuery = new Action<nint> (this.OnGridItemToggled);
			this.gatedView.get_CopyAddin ().activeQuery = new Action<nint> (this.OnGatedItemToggled);
			// Mode 0 (grid) must be set here so showItems and reloadItems are non-null before any
			// data or menu action uses them.
			this.SetMode (0);
			this.btnExtract.Enabled = false;
			this.UpdateCount (0, 0);
			this.vMain.CopyAddin += new Action<NSEvent> (this.ShowSelectionMenu);
			this.btnExtract.Activated += this.OnExtractClicked;
		}

		private void ShowSelectionMenu (NSEvent theEvent)
		{
			// Select-all and deselect-all set flags directly, bypassing ToggleItem, so reloadItems
			// has to refresh the active view and recount from scratch.
			var menu = new NSMenu (SelectionScope.CopyAddin (9572));
			menu.AddItem (new NSMenuItem (SelectionScope.CopyAddin (9587), (sender, e) => {
				
				foreach (var item in this.items)
					item.tb.selected = true;
				
				this.reloadItems ();
			}));
			menu.AddItem (new NSMenuItem (SelectionScope.CopyAddin (9608), (sender, e) => {
				
				foreach (var item in this.items)
					item.tb.selected = false;
				
				this.reloadItems ();
			}));
			NSMenu.PopUpContextMenu (menu, theEvent, this);
		}

		private void ToggleItem (int index)
		{
			// Assumes the caller has already flipped the flag: with selectedCount 2, an item now
			// selected gives 3, an item now cleared gives 1, and the button stays enabled while
			// the count is above 0.
			this.selectedCount += this.items [index].tb.selected ? 1 : -1;
			this.btnExtract.Enabled = this.selectedCount > 0;
			this.UpdateCount (this.selectedCount, this.totalCount);
		}

		private void UpdateCount (int selected, int total)
		{
			// The label is updated through the main thread, so this can be called from any thread.
			this.InvokeOnMainThread (() => this.lblCount.StringValue = string.Format (SelectionScope.CopyAddin (10329), selected, total));
		}

		public void DisconnectComponent (IEnumerable<DataViewModel> models, ProcessInfo gate)
		{
			
			// The gate is kept for later ModeChanged checks; the count restarts because the item
			// set is replaced completely.
			this.canShowGatedView = gate;
			this.selectedCount = 0;
			
			var queue = new List<OutlineQueue> ();
			foreach (var model in models) {
				
				// Each entry receives its position in build order (0, 1, 2, …), taken from
				// queue.Count before the add.
				queue.Add (new OutlineQueue ((model as ImageVM), this.placeholderImage, queue.Count));
				
				if (model.selected)
					this.selectedCount += 1;
			}
			
			this.totalCount = queue.Count;
			this.UpdateCount (this.selectedCount, this.totalCount);
			
			// EXIF has to be loaded before the sort, because the comparison reads each item's
			// Digitized value.
			Parallel.ForEach (queue, LoadExif);
			queue.Sort (CompareByDigitizedDescending);
			this.items = queue.ToArray ();
			
			this.showItems (this.items);
		}

		private void RecountSelection ()
		{
			// Rebuilds both counts from the flags, which keeps them right after bulk changes that
			// skipped ToggleItem.
			this.selectedCount = 0;
			this.totalCount = this.items.Length;
			foreach (var item in this.items)
				if (item.tb.selected)
					this.selectedCount += 1;
			this.btnExtract.Enabled = this.selectedCount > 0;
			this.UpdateCount (this.selectedCount, this.totalCount);
		}

		[Action ("modeChanged:")]
		private void ModeChanged (NSPopUpButton sender)
		{
			// Index 1 is the gated view; if the gate returns false, the popup snaps back to item 0
			// and the mode is left as it was.
			if (sender.IndexOfSelectedItem == 1 && !this.canShowGatedView ()) {
				
				sender.SelectItem (0);
				return;
			}
			this.SetMode (sender.IndexOfSelectedItem);
		}

		private void SetMode (nint mode)
		{
			// Removes every view currently inside vMain, so only the chosen view remains after the
			// switch.
			foreach (var subview in this.vMain.Subviews)
				subview.RemoveFromSuperview ();
			switch ((long)mode) {
			
			case 0:
				
				this.vMain.AddSubview (this.gridView.get_CopyAddin ());
				ProjectProvider.CopyAddin (this.gridView.get_CopyAddin (), this.vMain);
				this.showItems = this.ShowInGrid;
				
				this.reloadItems = this.ReloadGrid;
				break;
			
			case 1:
				
				this.vMain.AddSubview (this.gatedView.get_CopyAddin ());
				ProjectProvider.CopyAddin (this.gatedView.get_CopyAddin (), this.vMain);
				this.showItems = this.gatedView.CopyAddin;
				
				this.reloadItems = this.ReloadGatedView;
				break;
			
			case 2:
				
				this.vMain.AddSubview (this.detailsView.get_CopyAddin ());
				ProjectProvider.CopyAddin (this.detailsView.get_CopyAddin (), this.vMain);
				this.showItems = this.detailsView.CopyAddin;
				
				this.reloadItems = this.ReloadDetails;
				break;
			}
			// Re-shows the current items in the newly active view, so switching modes keeps the
			// same data on screen.
			this.showItems (this.items);
		}

		private void ReleaseDesignerOutlets ()
		{
			// Each outlet is disposed and set to null, and the null checks make a second call do
			// nothing.
			if (this.btnExtract != null) {
				this.btnExtract.Dispose ();
				this.btnExtract = null;
			}
			if (this.lblCount != null) {
				this.lblCount.Dispose ();
				this.lblCount = null;
			}
			
			if (this.vMain != null) {
				this.vMain.Dispose ();
				this.vMain = null;
			}
		}


		private static void DoNothing ()
		{
		}

		private void ConfigureGrid ()
		{
			// Wires the grid's data source, a fresh layout from the factory (140×170 items) and
			// the item class under its identifier.
			this.gridView.cv.DataSource = this.gridDataSource;
			this.gridView.cv.CollectionViewLayout = this.gridLayoutFactory ();
			this.gridView.cv.RegisterClass (new RegistrySerializer ().Class, SelectionScope.CopyAddin (10312));
		}

		private void OnDetailsItemToggled (nint index)
		{
			this.ToggleItem ((int)index);
		}

		private void OnGridItemToggled (nint index)
		{
			this.ToggleItem ((int)index);
		}

		private void OnGatedItemToggled (nint index)
		{
			this.ToggleItem ((int)index);
		}


		private static void LoadExif (OutlineQueue item)
		{
			item.tb.EnsureEXIF ();
		}


		private void OnExtractClicked (object sender, EventArgs e)
		{
			this.tn ();
		}


		private static int CompareByDigitizedDescending (OutlineQueue first, OutlineQueue second)
		{
			var digitized = first.tb.Digitized;
			// Negating CompareTo reverses the order: when first is later, CompareTo gives a
			// positive value and the negation gives a negative one, so later items come first.
			return -digitized.CompareTo (second.tb.Digitized);
		}

		private void ShowInGrid (OutlineQueue[] queue)
		{
			// Passes the array to the grid data source and then hands PrintWindow to the grid view
			// as its callback.
			this.gridDataSource.CopyAddin (queue);
			this.gridView.CopyAddin (new Action (this.PrintWindow));
		}

		private void ReloadGrid ()
		{
			this.gridView.cv.ReloadData ();
			this.RecountSelection ();
		}

		private void ReloadDetails ()
		{
			this.detailsView.get_CopyAddin ().tblDetails.ReloadData ();
			this.RecountSelection ();
		}

		private void ReloadGatedView ()
		{
			// Each reload method refreshes its own view and then recounts, because the flags may
			// have changed in bulk.
			this.gatedView.get_CopyAddin ().GenerateTemplate ();
			this.RecountSelection ();
		}
	}

    [Register ("EVDANORImagePreviewerViewItemContentController")]
	public sealed class ControlLoader : NSViewController
	{
		
		/// <summary>
		/// Both handles start as no-op helpers so LoadItem can invoke them before any real load
		/// exists.
		/// </summary>
		private ImageHelper currentLoad;
		private ImageHelper currentGuard;
		private OutlineQueue item;
		private Action selectionChanged;

		
		public ControlLoader (IntPtr handle) : base (handle)
		{
			this.currentLoad = new ImageHelper (IgnoreLoad);
			this.currentGuard = new ImageHelper (IgnoreGuard);
			this.Initialize ();
		}

		
		[Export ("initWithCoder:")]
		public ControlLoader (NSCoder coder) : base (coder)
		{
			this.currentLoad = new ImageHelper (IgnoreLoad);
			this.currentGuard = new ImageHelper (IgnoreGuard);
			this.Initialize ();
		}

		private void Initialize ()
		{
	
		}

		
		public BookmarkManager get_CopyAddin () { return (BookmarkManager)this.View; }


		[Outlet]
		private NSButton btCheck { get; set; }

		[Outlet]
		private NSButton btInfo { get; set; }

		[Outlet]
		private NSImageView ivImage { get; set; }

		[Outlet]
		private NSProgressIndicator pbLoading { get; set; }


		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			this.LoadItem ();
			// LoadItem runs here as well as in CopyAddin, because the item may arrive before or
			// after the outlets exist; whichever comes last does the load.
			this.btCheck.Activated += this.OnCheckClicked;
			this.btInfo.Activated += this.OnInfoClicked;
		}


		private void OnInfoClicked (object sender, EventArgs e)
		{
			if (this.item == null)
				return;
			
			// Sets the help text for the info button, shows it at the mouse position, then removes
			// it so the text does not stay attached to the button.
			NSHelpManager.SharedHelpManager ().SetContext (new NSAttributedString (this.item.get_CopyAddin ()), this.btInfo);
			var shown = NSHelpManager.SharedHelpManager ().ShowContext (this.btInfo, NSEvent.CurrentMouseLocation);
			NSHelpManager.SharedHelpManager ().RemoveContext (this.btInfo);
		}

		private void OnCheckClicked (object sender, EventArgs e)
		{
			if (this.item != null) {
				
				// The flag is written before selectionChanged runs, which is the order ToggleItem
				// depends on when it reads the flag.
				this.item.tb.selected = this.btCheck.State == NSCellStateValue.On;
				this.selectionChanged ();
			}
		}

		private void LoadItem ()
		{
			// Returns early until both the item and the outlets exist.
			if (this.item == null || this.ivImage == null)
				return;
			// Runs the previous guard, whose action calls CopyAddin on the load still stored in
			// currentLoad, before that load is replaced below.
			this.currentGuard.CopyAddin ();
			this.ivImage.Image = new NSImage ();
			this.pbLoading.StartAnimation (this);
			this.InvokeOnMainThread (() => {
				this.btCheck.Title = this.item.tb.name;
				this.btCheck.State = this.item.tb.selected ? NSCellStateValue.On : NSCellStateValue.Off;
			});
			
			// Each load gets its own guard, and the completion routes its UI update through that
			// guard on the main thread.
			var guard = new ImageHelper (() => {
				this.currentLoad.CopyAddin ();
			});
			this.currentGuard = guard;
			this.currentLoad = this.item.CopyAddin (image => {
				this.InvokeOnMainThread (() => {
					guard.CopyAddin (() => {
						this.pbLoading.StopAnimation (this);
						this.ivImage.Image = new NSImage ();
						this.ivImage.Image.AddRepresentation (new NSBitmapImageRep (image));
					});
				});
			}, 120);
		}

		public void CopyAddin (OutlineQueue a, Action b)
		{
			// The callback is stored before the item so it is ready before LoadItem can lead to a
			// checkbox click.
			this.selectionChanged = b;
			this.item = a;
			this.LoadItem ();
		}

		private void ReleaseDesignerOutlets ()
		{
			if (this.btCheck != null) {
				this.btCheck.Dispose ();
				this.btCheck = null;
			}
			if (this.ivImage != null) {
				this.ivImage.Dispose ();
				this.ivImage = null;
			}
			if (this.pbLoading != null) {
				this.pbLoading.Dispose ();
				this.pbLoading = null;
			}
			if (this.btInfo != null) {
				this.btInfo.Dispose ();
				this.btInfo = null;
			}
		}

		private static void IgnoreLoad ()
		{
		}

		private static void IgnoreGuard ()
		{
		}
	}
}
