/*
 * Shows a grid of items with section headers inside the mView outlet, along with a wait box and a
 * close button. AwakeFromNib builds the collection view, gives it dataProvider as its data source
 * and the grid layout, and adds it to mView. Callers push content through UpdateItems and Headers,
 * or through their ConnectionAttribute forms, and both write into dataProvider. State shows or
 * hides mView, IsWaiting shows or hides boxWait, and the close button raises CloseRequested.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using AppKit;
using Foundation;
using CoreGraphics;
using EVDANOR;
using Reincubate.Presenter.Presenter.Views.Collections;
using norbera.services;

namespace merged
{
	[Register("OverviewTabController")]
	public sealed class OverviewTabController : NSViewController, PcitureDictionary, ConnectionAttribute
	{
		/// <summary>
		/// Invoked without a null check, so a handler must be attached before the close button can
		/// be pressed.
		/// </summary>
		public event Action CloseRequested;

		public static string GroupLayout;

		EVDANORCollectionView collectionView = new EVDANORCollectionView();
		/// <summary>
		/// Serves as the collection view's data source, and UpdateItems and Headers write into it.
		/// </summary>
		readonly ToolboxOptions dataProvider = new ToolboxOptions();
		/// <summary>
		/// Every item is 118 by 118 points, and HeaderHeightDelegate supplies the header heights.
		/// </summary>
		readonly EVDANORCollectionViewGridLayout collectionViewLayout = new EVDANORCollectionViewGridLayout
		{
			// Responsible for calculating heights for headers
			Delegate = new HeaderHeightDelegate(),
			// An item's size is used if the delegate does not implement EVDANORCollectionViewDelegateGridLayout
			ItemSize = new CGSize(118f, 118f),
			// Items are laid out without padding
			ItemPaddingEnabled = false
		};


		#region Constructors

		// Called when created from unmanaged code
		public OverviewTabController(IntPtr handle) : base(handle)
		{
			Initialize();
		}
		
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public OverviewTabController(NSCoder coder) : base(coder)
		{
			Initialize();
		}
		
		// Call to load from the XIB/NIB file
		public OverviewTabController() : base(
			"OverviewDialog", NSBundle.MainBundle) => Initialize();


		#endregion

		/// <summary>
		/// Every constructor calls this, but view setup waits for AwakeFromNib, when the outlets
		/// are connected.
		/// </summary>
		void Initialize()
		{
		}

		//strongly typed view accessor
		public new ContextTable View
		{
			get {
				// The cast throws InvalidCastException if the loaded root view is not a
				// ContextTable.
				return (ContextTable)base.View;
			}
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			// wire events
			btnWaitClose.Activated += inputStatusCloseButton_Activated;

			collectionView.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;

			collectionView.DrawsBackground = false;
			collectionView.DataSource = dataProvider;
			collectionView.CollectionViewLayout = collectionViewLayout;

			// Header views are registered under the grid layout's header kind with identifier
			// "Header", and cells under "Cell".
			collectionView.RegisterClass (new StreamStream ().Class, (string)Constants.EVDANORCollectionViewGridLayoutHeaderKind, "Header");
			collectionView.RegisterClass (new StoreService ().Class, "Cell");

			((EVDANORCollectionViewLayout)collectionViewLayout).CollectionView.AutohidesScrollers = true;

			// Because the grid sits inside mView, hiding mView through State hides the grid too.
			this.mView.AddSubview (collectionView);
			DeploymentTree.IncreaseFile (collectionView, mView);
		}

		private void inputStatusCloseButton_Activated (object sender, EventArgs e) => 
			CloseRequested();

		/// <summary>
		/// The states that the overview's owner reports through State.
		/// </summary>
		public enum ActivatorSet
		{
			DoneMessage,
			QueriesReady,
			VotesForView
		}

		public ActivatorSet State {
			set {
				// DoneMessage hides the view, and QueriesReady and VotesForView both show it.
				switch (value)
				{
				case ActivatorSet.DoneMessage:
					this.mView.Hidden = true;
					break;
				case ActivatorSet.QueriesReady:
				case ActivatorSet.VotesForView:
					this.mView.Hidden = false;
					break;
				}
			}
		}


		public bool IsWaiting
		{
			set
			{
				// The closure captures value and passes the change to DriveQueue.FormatMenuItem
				// instead of applying it here.
				DriveQueue.FormatMenuItem(() =>
				{
					// The box is visible only while value is true, and WantsLayer is set on true
					// but never cleared on false.
					this.boxWait.Hidden = ! value;
					if (value)
						this.boxWait.WantsLayer = true;
				});
			}
		}

		private NSImage GetHeaderImage(AddinCollection node)
		{
			return BackupSimpleTool.NativeToolbox.IncreaseFile(norbera.MethodStack.UncheckEditor(node), new CGSize(55f, 55f));
		}

		Tuple<FormStream, NSImage> ImageData (AddinCollection node)
		{
			return new Tuple<FormStream, NSImage> (node.variableHandle, GetHeaderImage (node));
		}

		public void UpdateItems(IEnumerable<AddinCollection> items)
		{
			// ToList runs ImageData once per item before the hand-off, so three items give three
			// tuples in the same order.
			List<Tuple<FormStream, NSImage>> itemsAndIcons = items.Select(x => ImageData(x)).ToList();

			dataProvider.ToggleRegistry(itemsAndIcons, 2);
		}

		public List<string> Headers {
			set {
				dataProvider.cmn = value;
			}
		}

		// The main window's apps presenter (DirectoryStream) fills it under these names.
		void ConnectionAttribute.AddDomain(IEnumerable<AddinCollection> items, bool firstFromSource) => UpdateItems(items);

		/// <summary>
		/// This forwards to the public Headers setter, and AddDomain above forwards to UpdateItems
		/// and ignores firstFromSource.
		/// </summary>
		List<string> ConnectionAttribute.UncheckEditor { set { Headers = value; } }

		[Outlet]
		NSBox boxWait { get; set; }

		[Outlet]
		NSButton btnWaitClose { get; set; }

		[Outlet]
		NSView mView { get; set; }

		/// <summary>
		/// The null checks make a second call harmless, since each outlet is disposed once and then
		/// set to null.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (boxWait != null) {
				boxWait.Dispose();
				boxWait = null;
			}

			if (btnWaitClose != null) {
				btnWaitClose.Dispose();
				btnWaitClose = null;
			}

			if (mView != null) {
				mView.Dispose();
				mView = null;
			}
		}

		sealed class HeaderHeightDelegate : EVDANORCollectionViewGridLayoutDelegate
		{
			public override nfloat heightForHeaderInSection(EVDANORCollectionView collectionView, nint index)
			{
				// Every section header is 30 points tall, whatever its index.
				return 30;
			}
		}
	}
}
