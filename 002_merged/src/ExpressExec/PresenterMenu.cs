/*
 * Drives part of a macOS AppKit interface: a menu that pushes layout data into its items, a tab
 * view controller that shows a loading panel or an app list, and a table delegate that fills cells
 * from a data source. AssistantDesigner collects its PaneManager items once, the first time they
 * are needed. Each time a layout is assigned, it hands one ItemUpdater per ProcessLayout to
 * StubProvider.CopyAddin, and the updaters write into those items in order through a shared
 * counter. StreamCollection routes its UI changes through small updater objects passed to
 * StubProvider.CopyAddin. It shows and hides the loading panel by animating the panel's bottom
 * constraint.
 */
using System;
using System.Collections.Generic;

using Foundation;
using AppKit;
using norbera.presenter;
using System.Diagnostics;
using merged;

namespace ExpressExec
{
	/// <summary>
	/// Two-level map of images, keyed first by FunctionHelper and then by DriveTree.
	/// </summary>
	sealed class ReferenceContext : Dictionary<FunctionHelper, Dictionary<DriveTree, NSImage>>
	{
		public void CopyAddin(FunctionHelper function, DriveTree tree, NSImage image)
		{
			Dictionary<DriveTree, NSImage> images = null;

			// The inner dictionary is created only the first time a function is seen, so later
			// calls for that function reuse it.
			if (!TryGetValue(function, out images)) { images = new Dictionary<DriveTree, NSImage>(); Add(function, images); }

			// Indexer assignment replaces an image already stored for the same tree instead of
			// throwing on a duplicate key.
			images[tree] = image;
		}
	}

	[Register ("PresenterMenu")]
	public sealed class AssistantDesigner : NSMenu, VectorInfo
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private SymbolAttribute configuration;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string originatorName;

		private ControlLayout layout;

		/// <summary>
		/// Stays null until Items is first read, and is filled only once after that.
		/// </summary>
		private List<PaneManager> items;

		#region Constructors

		public AssistantDesigner (IntPtr handle) : base (handle) { Initialize (); }

		[Export ("initWithCoder:")]
		public AssistantDesigner (NSCoder coder) : base (coder) { Initialize (); }

		public AssistantDesigner () { Initialize (); }

		public AssistantDesigner (string title) : base (title) { Initialize (); }

		public AssistantDesigner (NSObjectFlag simpleMenu) : base (simpleMenu) { Initialize (); }

		#endregion Constructors

		private void Initialize ()
		{
			// With auto-enabling off, AppKit leaves each item's Enabled value alone, so
			// DisposeStream(bool) is what controls it.
			AutoEnablesItems = false;
		}

		public SymbolAttribute Configuration
		{
			get { return configuration; }
			set { configuration = value; }
		}

		/// <summary>
		/// Handler for the current layout's CopyAddin event; it ignores its arguments and
		/// re-applies the whole layout.
		/// </summary>
		public void DisposeStream (bool flag, DVMTagAttribute tag)
		{
			if (layout != null) GenerateTemplate (layout);
		}

		public string CopyAddin
		{
			get { return SelectionScope.CopyAddin (0x1597); }
		}

		public string OriginatorName
		{
			get { return originatorName; }
			set { originatorName = value; }
		}

		private List<PaneManager> Items
		{
			get
			{
				if (null == items)
				{
					// The list is assigned before CollectItems is handed off, because CollectItems
					// appends to this field directly.
					items = new List<PaneManager> ();
					StubProvider.CopyAddin (CollectItems);
				}

				return items;
			}
		}

		/// <summary>
		/// Makes a fresh applier whose index starts at 0, so the nth ProcessLayout reported by
		/// AssistantSite.CopyAddin goes to Items[n]. For example, three layouts fill items 0, 1 and
		/// 2. A fourth layout with only three items would make the list indexer throw.
		/// </summary>
		public void GenerateTemplate (ControlLayout value)
		{
			LayoutApplier applier = new LayoutApplier ();
			applier.owner = this;

			// The handler is detached from the previous layout first, so only the current layout's
			// event triggers a re-apply and the handler is attached just once.
			if (layout != null) layout.CopyAddin -= DisposeStream;
			value.CopyAddin += DisposeStream;
			layout = value;
			
			applier.index = 0;
			AssistantSite.CopyAddin (value, applier.ApplyItem, Configuration);
		}

		/// <summary>
		/// Reading Items here triggers collection on first use, so submenu items are switched as
		/// well.
		/// </summary>
		public void DisposeStream (bool enabled)
		{
			using (var enumerator = Items.GetEnumerator())
			{
				while (enumerator.MoveNext ())
				{
					var item = enumerator.Current;
					item.Enabled = enabled;
				}
			}
		}

		/// <summary>
		/// Takes PaneManager items from the top level and from one submenu level below it; deeper
		/// menus are not searched. A top-level PaneManager is added and its submenu is skipped.
		/// Submenu items record their parent item in activeQuery.
		/// </summary>
		private void CollectItems ()
		{
			foreach (var item in ItemArray ())
			{
				if (item is PaneManager) { items.Add (item as PaneManager); continue; }
				if (item.HasSubmenu)
				{
					foreach (var subItem in item.Submenu.ItemArray ())
					{
						if (subItem is PaneManager)
						{
							var paneItem = subItem as PaneManager;
							paneItem.activeQuery = item;
							items.Add (paneItem);
						}
					}
				}
			}
		}

		/// <summary>
		/// Holds the counter shared by every ItemUpdater created during one GenerateTemplate call.
		/// </summary>
		private sealed class LayoutApplier
		{
			public int index;
			public AssistantDesigner owner;
			internal void ApplyItem (ProcessLayout value)
			{
				var updater = new ItemUpdater ();
				updater.parent = this;
				updater.layout = value;
				StubProvider.CopyAddin (updater.Run);
			}

			private sealed class ItemUpdater
			{
				public ProcessLayout layout;
				public LayoutApplier parent;
				public ItemUpdater () { }
				public void Run ()
				{
					var item = parent.owner.Items [parent.index];
					item.Configuration = parent.owner.Configuration;
					item.CopyAddin = layout;
					item.OriginatorName = parent.owner.OriginatorName;
					// The increment comes after the writes, so the next updater targets the next
					// item.
					parent.index++;
				}
			}
		}

	}

	[Register ("AppViewTabController")]
	public sealed class StreamCollection : NSViewController, TextFileManager
	{
		#region Constructors

		// Called when created from unmanaged code
		public StreamCollection (IntPtr handle) : base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public StreamCollection (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		// Call to load from the XIB/NIB file
		public StreamCollection () : base (SelectionScope.CopyAddin (6202), NSBundle.MainBundle)
		{
			Initialize ();
		}

		private void Initialize ()
		{
			// Initialize always creates these concrete types, so the casts in AwakeFromNib
			// succeed. The outlets are attached later, once the nib has loaded.
			menu = new ViewQueue ();
			screen = new ComponentAttribute ();
		}

		#endregion

		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		private PluginScope menuValue;

		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		private ToolboxManager screenValue;

		public PluginScope menu
		{
			get { return menuValue; }
			private set { menuValue = value; }
		}

		public ToolboxManager screen
		{
			get { return screenValue; }
			private set { screenValue = value; }
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			(menu as ViewQueue).OrderImage = appMenu;
			(screen as ComponentAttribute).AppInfo = appInfo;

			// The layer must be enabled before Layer is used; the panel then gets a white fill and
			// a 1-point grey border.
			pnlLoading.WantsLayer = true;
			pnlLoading.Layer.BackgroundColor = NetworkContext.CopyAddin (NSColor.FromSrgb (1f, 1f, 1f, 1));
			pnlLoading.Layer.BorderWidth = 1;
			pnlLoading.Layer.BorderColor = NetworkContext.CopyAddin (NSColor.FromSrgb (0.77254903f, 0.77254903f, 0.77254903f, 1));
		}

		/// <summary>
		/// A count above zero shows the app list and app info and hides the no-apps label; zero or
		/// a negative count does the reverse.
		/// </summary>
		public void CopyAddin (int count)
		{
			var updater = new AppCountUpdater ();
			updater.count = count;
			updater.owner = this;
			StubProvider.CopyAddin (updater.Run);
		}

		public PathStream GenerateTemplate
		{
			get { return (PathStream)base.View; }
		}

		/// <summary>
		/// While loading, the no-apps label is always hidden. Otherwise its Hidden value copies
		/// noApps.
		/// </summary>
		public void DisconnectComponent (bool loading, bool noApps)
		{
			var updater = new LoadingUpdater ();
			updater.loading = loading;
			updater.noApps = noApps;
			updater.owner = this;
			StubProvider.CopyAddin (updater.Run);
		}

		private void SetLoading (bool loading)
		{
			if (loading)
			{
				ShowPanel (pnlLoading);
				pbxTicker.StartAnimation (this);
			}
			else
			{
				HidePanel (pnlLoading);
				pbxTicker.StopAnimation (this);
			}
		}

		/// <summary>
		/// Setting the bottom constraint to 0 slides the panel fully into view.
		/// </summary>
		private void ShowPanel (NSView panel)
		{
			var constraint = FindConstraint (panel, NSLayoutAttribute.Bottom);
			AnimateConstant (constraint, 0);
		}

		private void HidePanel (NSView panel)
		{
			var constraint = FindConstraint (panel, NSLayoutAttribute.Bottom);
			// Subtracts the panel height from the current constant. For example, a constant of 0
			// and a height of 80 gives -80, which moves the panel out of view.
			AnimateConstant (constraint, constraint.Constant - panel.Frame.Height);
		}

		private void AnimateConstant (NSLayoutConstraint constraint, nfloat constant)
		{
			var animator = new ConstraintAnimator ();
			animator.constant = constant;
			animator.constraint = constraint;
			NSAnimationContext.RunAnimation (animator.Animate, emptyCompletion);
		}

		/// <summary>
		/// Returns the first superview constraint that ties either end to the view with the given
		/// attribute, or null if there is none.
		/// </summary>
		private NSLayoutConstraint FindConstraint (NSView view, NSLayoutAttribute attribute)
		{
			var constraints = view.Superview.Constraints;
			NSLayoutConstraint result = null;

			foreach (var constraint in constraints)
			{
				var matches = false;
				if (constraint.FirstItem == view && constraint.FirstAttribute == attribute) matches = true;
				if (constraint.SecondItem == view && constraint.SecondAttribute == attribute) matches = true;

				if (!matches) continue;

				result = constraint;
				break;
			}

			return result;
		}

		#region Designer generated code
		[Outlet]
		NSView appInfo { get { return appInfoField; } set { appInfoField = value; } }

		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		private NSView appInfoField;

		[Outlet]
		WindowLayout appMenu { get { return appMenuField; } set { appMenuField = value; } }

		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		private WindowLayout appMenuField;

		[Outlet]
		NSTextField lblNoApps { get { return lblNoAppsField; } set { lblNoAppsField = value; } }

		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		private NSTextField lblNoAppsField;

		[Outlet]
		NSProgressIndicator pbxTicker { get { return pbxTickerField; } set { pbxTickerField = value; } }

		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		private NSProgressIndicator pbxTickerField;

		[Outlet]
		NSView pnlLoading { get { return pnlLoadingField; } set { pnlLoadingField = value; } }

		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		private NSView pnlLoadingField;

		/// <summary>
		/// Each outlet is disposed and then set to null, so a second call skips anything already
		/// released.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (appInfo != null)
			{
				appInfo.Dispose ();
				appInfo = null;
			}

			if (appMenu != null)
			{
				appMenu.Dispose ();
				appMenu = null;
			}

			if (lblNoApps != null)
			{
				lblNoApps.Dispose ();
				lblNoApps = null;
			}

			if (pbxTicker != null)
			{
				pbxTicker.Dispose ();
				pbxTicker = null;
			}

			if (pnlLoading != null)
			{
				pnlLoading.Dispose ();
				pnlLoading = null;
			}
		}

		/// <summary>
		/// Completion handler for RunAnimation that does nothing.
		/// </summary>
		private static Action emptyCompletion = NoOp;

		private sealed class AppCountUpdater
		{
			public int count;
			public StreamCollection owner;
			public AppCountUpdater () { }
			public void Run ()
			{
				owner.lblNoApps.Hidden = count > 0;
				owner.appMenu.EnclosingScrollView.Hidden = count <= 0;
				owner.appInfo.Hidden = count <= 0;
			}
		}

		private sealed class LoadingUpdater
		{
			public bool loading;
			public bool noApps;
			public StreamCollection owner;
			public LoadingUpdater () { }
			public void Run ()
			{
				owner.SetLoading (loading);
				owner.lblNoApps.Hidden = loading ? true : noApps;
			}
		}

		private sealed class ConstraintAnimator
		{
			public nfloat constant;
			public NSLayoutConstraint constraint;
			public ConstraintAnimator () { }
			public void Animate (NSAnimationContext context)
			{
				// Setting Constant through the Animator proxy makes the change animate over 0.25
				// seconds instead of applying at once.
				context.Duration = 0.25;
				(constraint.Animator as NSLayoutConstraint).Constant = constant;
			}
		}

		#endregion
		private static void NoOp ()	{}
	}
}

namespace ExpressExec
{
	public sealed class AddinProvider : NSTableViewDelegate
	{
		[DebuggerBrowsable (DebuggerBrowsableState.Never)]
		private BookmarkSettings dataSource;

		public AddinProvider (BookmarkSettings source) { DataSource = source; }

		private BookmarkSettings DataSource
		{
			get { return dataSource; }
			set { dataSource = value; }
		}

		private void UpdateCell (EmulatorTree cell, DeploymentSite item)
		{
			// A recycled cell may now show other AppData; a late property-change callback for the
			// old item is ignored.
			if (item.AppData != cell.AppData) return;

			NSTableCellView view = (NSTableCellView)cell.View;
			view.TextField.StringValue = item.AppData.Name;
			view.ImageView.Image = item.AppData.Icon;
		}

		public override NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			var updater = new CellUpdater ();
			updater.owner = this;
			updater.item = DataSource.CopyAddin (row);
			// A row with no item produces no view.
			if (updater.item == null) return null;
			
			updater.cell = ((WindowLayout)tableView).czu ();
			updater.cell.AppData = updater.item.AppData;
			// Plain assignment replaces any earlier handler, so only the most recently built cell
			// for this AppData is refreshed.
			updater.item.AppData.PropertyChanged = updater.Run;
			UpdateCell (updater.cell, updater.item);
			return updater.cell.View;
		}

		public override void SelectionDidChange (Foundation.NSNotification notification)
		{
			var table = (WindowLayout)notification.Object;
			var row = table.SelectedRow;
			// -1 means nothing is selected.
			if (row == -1) return;

			var item = DataSource.CopyAddin (row);
			table.CopyAddin (item.AsyncItem);
		}

		/// <summary>
		/// Captures the cell and item so that a later property change can refresh that exact
		/// pairing.
		/// </summary>
		private sealed class CellUpdater
		{
			public EmulatorTree cell;
			public DeploymentSite item;
			public AddinProvider owner;
			public CellUpdater () { }
			public void Run ()
			{
				owner.UpdateCell (cell, item);
			}
		}
	}
}
