/*
 * A table cell with a checkbox that raises urlInitialized when clicked. Both constructors set that
 * field to an empty handler, so a click with no listener does nothing.
 */
using System;
using Foundation;
using AppKit;
using CoreGraphics;
using EVDANOR;

namespace merged
{
	[Register("DetailsNameCheckCell")]
	public sealed class PluginManager : NSTableCellView
	{
		#region Public Properties
		public Action urlInitialized;

		[Outlet]
		public NSButton cbName { get; private set; }
		#endregion

		#region Constructors
        public PluginManager(IntPtr handle) : base(handle)
		{
            urlInitialized = IgnoreClick;
			Initialize ();
		}
		[Export ("initWithCoder:")]
		public PluginManager (NSCoder coder) : base (coder)
		{
			urlInitialized = IgnoreCoderClick;
			Initialize ();
		}

		void Initialize ()
		{
		}

        void IgnoreClick()
        {
        }

        void IgnoreCoderClick()
        {
        }
        #endregion

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();

            // The handler is attached once, after the outlet is connected from the nib.
            cbName.Activated += OnNameClicked;

        }

        void OnNameClicked (object sender, EventArgs e)
		{
			// Need to notify the listeners
			urlInitialized ();
		}
	}
}
