using System;
using Foundation;
using AppKit;

namespace merged
{
	/// <summary>
	/// The view that turns on a device's ECG data (AddinLayout.enableECGView), written from its
	/// presenter ActionDesigner: its enable button raises BuildDisk, its close button RemoveDomain;
	/// ExitDockingPane takes the view away. Nothing calls its other members.
	/// </summary>
	[Register("EnableECGViewController")]
	public sealed class EnableEcgController : NSViewController, ResourceManager
	{
		public event ContextAttribute BuildDisk = delegate { };
		public event ContextAttribute RemoveDomain = delegate { };

		public EnableEcgController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public EnableEcgController(NSCoder coder) : base(coder)
		{
		}

		public EnableEcgController() : base("EnableECGView", NSBundle.MainBundle)
		{
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			btnEnable.Activated += (sender, e) => BuildDisk();
			btnClose.Activated += (sender, e) => RemoveDomain();
		}

		public void ExitDockingPane()
		{
			DeviceDictionary.TestBuilder(() => View.RemoveFromSuperview());
		}

		public string ToggleRegistry()
		{
			throw new NotSupportedException();
		}

		public void EditMenuItem(ContextList p0, string p1, string p2, string p3, string p4, string p5, string p6, Action p7, ActivityTable p8)
		{
			throw new NotSupportedException();
		}

		public void RemoveSelection(double p0)
		{
			throw new NotSupportedException();
		}

		[Outlet]
		NSButton btnEnable { get; set; }
		[Outlet]
		NSButton btnClose { get; set; }
	}
}
