using System;
using Foundation;
using System.CodeDom.Compiler;

namespace merged
{
	[Register ("MetadataInfoViewCard")]
	public sealed class DockingPaneLoader : AppKit.NSView
	{
		public DockingPaneLoader (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public DockingPaneLoader (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		private void Initialize ()
		{
		}

		[Outlet]
		private AppKit.NSTableView Data { get; set; }

		[Outlet]
		private AppKit.NSTextField Title { get; set; }

		private void ReleaseDesignerOutlets () {
            // Clean up recursive bindings. Less important in Xamarin.Mac, but still good housekeeping.
            if (this.Title != null) {
                this.Title.Dispose ();
                this.Title = null;
            }

            if (this.Data != null) {
                this.Data.Dispose ();
                this.Data = null;
            }
        }
	}
}
