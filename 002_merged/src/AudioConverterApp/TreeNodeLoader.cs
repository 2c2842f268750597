/*
 * An AppKit view controller that hands arrays of ConnectionLoader items to its own view, cast to
 * DockingPaneInvoker, by running the hand-off on the main thread. All three constructors run the
 * same empty Initialize step.
 */
using System;
using Foundation;
using AppKit;
using merged;

namespace AudioConverterApp
{
    [Register("EVDANORImagePreviewerView_BigViewController")]
	public sealed class TreeNodeLoader : NSViewController
    {
        public TreeNodeLoader(IntPtr handle)
            : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public TreeNodeLoader(NSCoder coder)
            : base(coder)
        {
            Initialize();
        }

        public TreeNodeLoader()
            : base(
                PartitionFactory.ToggleRegistry(151007),
                  NSBundle.MainBundle)
        {
            Initialize();
        }

        void Initialize()
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
        }

        public void ToggleRegistry(ConnectionLoader[] items)
        {
            // AppKit views must only be updated on the main thread, so callers on any thread can
            // use this method.
            InvokeOnMainThread(() =>
            {
                PreviewerView.ToggleRegistry(items);
            });
        }

        /// <summary>
        /// Reading View loads the view if needed; the cast throws InvalidCastException if the view
        /// is not a DockingPaneInvoker.
        /// </summary>
        public DockingPaneInvoker PreviewerView => (DockingPaneInvoker)this.View;
    }
}
