/*
 * A view controller drives a panel with an app table, an info view, a "no apps" label and a
 * loading panel with a spinner. Every constructor runs Initialize to create the menu and screen
 * helpers. AwakeFromNib then hands them the connected outlets and styles the loading panel.
 * LoadActivity and TestBuilder pass their UI changes as callbacks to SelectionTable.DeleteBitmap.
 * The loading panel is shown or hidden by animating the layout constraint found on its bottom
 * edge.
 */
using System;
using Foundation;
using AppKit;
using CoreGraphics;

namespace merged
{
	[Register("AppViewTabController")]
	public sealed class DiskResolver : NSViewController, DockingPaneList
	{
		#region Constructors
		public DiskResolver (IntPtr handle) : base (handle)
		{
			// ensure any required loading here doesn't require this.View to be created, or infinite recursion will occur
			Initialize ();
		}

		// Called when created from unmanaged code
		[Export ("initWithCoder:")]
		public DiskResolver (NSCoder coder) : base (coder)
		{
			// ensure any required loading here doesn't require this.View to be created, or infinite recursion will occur
			Initialize ();
		}

		// Called when created directly from a XIB file
		public DiskResolver () : base (MemoryDesigner.PublishResource(139471), NSBundle.MainBundle)
		{
			// ensure any required loading here doesn't require this.View to be created, or infinite recursion will occur
			Initialize ();
		}

		// Shared initialization code
		void Initialize ()
		{
			// The helpers must exist before AwakeFromNib, which casts them back to these concrete
			// types to assign the outlets.
			menu = new XmlFileLoader();
			screen = new AssemblyResolver();
		}
		#endregion

		public NetworkEditor menu {
			get;
			private set;
		}

		public TemplateContext screen {
			get;
			private set;
		}

		public override void AwakeFromNib()
		{
			// Outlets are connected only at this point, which is why the helpers get them here
			// rather than in Initialize.
			base.AwakeFromNib();
			(menu as XmlFileLoader).UncheckEditor = appMenu;
			(screen as AssemblyResolver).AppInfo = appInfo;
			pnlLoading.WantsLayer = true;
			// The panel gets a white layer background and a 1-point grey border. Both colors pass
			// through BitmapOptions.IncreaseFile before reaching the layer.
			pnlLoading.Layer.BackgroundColor = BitmapOptions.IncreaseFile(NSColor.FromSrgb(1f, 1f, 1f, 1));
			pnlLoading.Layer.BorderWidth = 1;
			pnlLoading.Layer.BorderColor = BitmapOptions.IncreaseFile(NSColor.FromSrgb (0.77254903f, 0.77254903f, 0.77254903f, 1));
		}

		#region Methods
		public void LoadActivity (int numberApps)
		{
			SelectionTable.DeleteBitmap (() => {
				// A positive count shows the table and info view and hides the label. Zero or a
				// negative count does the reverse.
				lblNoApps.Hidden = numberApps > 0;
				appMenu.EnclosingScrollView.Hidden = numberApps <= 0;
				appInfo.Hidden = numberApps <= 0;
			});
		}
		#endregion

		public MenuCollection UpdateMethod {
			get {
				return (MenuCollection)base.View;
			}
		}

		public void TestBuilder (bool appsLoaded, bool showCommand, bool ignoreCase)
		{
			SelectionTable.DeleteBitmap (() => {
				DisposePackage (appsLoaded);
				// The label is shown only when no apps are loaded, showCommand is false and
				// ignoreCase is true. Its text is chosen by ignoreCase alone.
				lblNoApps.Hidden = appsLoaded || showCommand || !ignoreCase;
				lblNoApps.StringValue = ignoreCase ? MemoryDesigner.PublishResource (14241) : MemoryDesigner.PublishResource (139492);
			});
		}

		void DisposePackage (bool loading)
		{
			if (loading) {
				NavigateDisk (pnlLoading);
				pbxTicker.StartAnimation (this);
			} else {
				FreeDevice (pnlLoading);
				pbxTicker.StopAnimation (this);
			}
		}

		void NavigateDisk (NSView view)
		{
			var heightConstraint = AttachClient (view, NSLayoutAttribute.Bottom);
			// Showing animates the bottom constraint's constant back to 0.
			FreeBitmap (heightConstraint, 0);
		}

		void FreeDevice (NSView view)
		{
			var heightConstraint = AttachClient (view, NSLayoutAttribute.Bottom);
			// Hiding offsets the current constant by the panel's height. A constant of 0 with a
			// 40-point panel becomes -40.
			FreeBitmap (heightConstraint, heightConstraint.Constant - view.Frame.Height);
		}

		void FreeBitmap (NSLayoutConstraint heightConstraint, nfloat constant)
		{
			// Setting the constant through the Animator proxy makes the change animate over 0.25
			// seconds. The completion handler does nothing.
			NSAnimationContext.RunAnimation (delegate (NSAnimationContext context) {
				context.Duration = 0.25;
				(heightConstraint.Animator as NSLayoutConstraint).Constant = constant;
			}, delegate {
			});
		}

		NSLayoutConstraint AttachClient (NSView view, NSLayoutAttribute attr)
		{
			// Only constraints owned by the superview are searched. The view may be either item of
			// the constraint, and the first match wins; null is returned when none matches.
			var heightConstraint = view.Superview.Constraints;
			NSLayoutConstraint foundConstraint = null;
			foreach (var cons in heightConstraint) {
				if (cons.FirstItem == view && cons.FirstAttribute == attr ||
				    cons.SecondItem == view && cons.SecondAttribute == attr) {
					foundConstraint = cons;
					break;
				}
			}
			return foundConstraint;
		}

		[Outlet]
		NSView appInfo { get; set; }

		[Outlet]
		PackageService appMenu { get; set; }

		[Outlet]
		NSTextField lblNoApps { get; set; }

		[Outlet]
		NSProgressIndicator pbxTicker { get; set; }

		[Outlet]
		NSView pnlLoading { get; set; }

		void CloneToolbox ()
		{
			// Each outlet is disposed and cleared, and the null checks make a repeated call do
			// nothing.
			if (appInfo != null) {
				appInfo.Dispose ();
				appInfo = null;
			}

			if (appMenu != null) {
				appMenu.Dispose ();
				appMenu = null;
			}

			if (lblNoApps != null) {
				lblNoApps.Dispose ();
				lblNoApps = null;
			}

			if (pbxTicker != null) {
				pbxTicker.Dispose ();
				pbxTicker = null;
			}

			if (pnlLoading != null) {
				pnlLoading.Dispose ();
				pnlLoading = null;
			}
		}
	}
}
