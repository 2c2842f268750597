/*
 * A registered Cocoa view controller for a two-button prompt showing an app image, a description,
 * an optional countdown label and left/right buttons. ExitImage fills the outlets and stores one
 * AspectService per button from an ImageEventArgs. SearchFunction later updates the countdown and
 * the button enabled states. Each click forwards the stored AspectService of that button to the
 * ColumnAction callback. All outlet work runs inside lambdas handed to FunctionToken.CheckFile
 * through a PluginQueue.
 */
using System;
using AppKit;
namespace merged
{
	[Foundation.Register("SDKOldNagViewController")]
	public sealed class AssistantService : ControlProvider, ActivatorEditor
	{
		/// <summary>
		/// Never assigned, so it stays 0; with leftIndex = 1 it selects each button's slot in the
		/// per-button arrays, right button first.
		/// </summary>
		private readonly int rightIndex;
		private AspectService rightAction;
		private AspectService leftAction;
		/// <summary>
		/// Invoked directly by both click handlers, so it must be set before either button is
		/// clicked.
		/// </summary>
		private Action<AspectService> columnAction;
		private ActivatorList<string> footerAction;
		private NSButton leftButton;
		private NSButton rightButton;
		private NSImageView appImage;
		private DiskManager countdownLabel;
		private DiskManager descriptionLabel;
		private readonly int leftIndex = 1;
		public AssistantService(IntPtr handle) : base(handle)
		{
			
		}
		[Foundation.Export("initWithCoder:")]
		public AssistantService(Foundation.NSCoder coder) : base(coder)
		{
		}
		public AssistantService() : base(DriveTree.CloseDisk(268940))
		{
		}
		/// <summary>
		/// args.cls (titles) and args.clv (actions) are read at indexes 0 and 1, so each needs at
		/// least two entries. The image is decoded from the bytes in args.keywordsID.
		/// </summary>
		public void ExitImage(ImageEventArgs args)
		{
			FunctionToken.CheckFile(
				new PluginQueue(
				() => {
					this.GenerateDomain.Title = args.clk;
					this.imgApp.Image = NSImage.FromStream(new global::System.IO.MemoryStream(args.keywordsID));
					this.lblDescription.CheckFile(DriveTree.CloseDisk(268967), args.cli);
					this.btnLeft.Title = args.cls[leftIndex];
					this.btnRight.Title = args.cls[rightIndex];
					// These stored actions are what the click handlers forward, so a click before
					// this lambda has run forwards default values.
					this.leftAction = args.clv[leftIndex];
					this.rightAction = args.clv[rightIndex];
					RemoveCondition();
				}
			));
		}
		[Foundation.Action("ButtonLeftClicked:")]
		private void ButtonLeftClicked(Foundation.NSObject sender)
		{
			ColumnAction(leftAction);
		}
		[Foundation.Action("ButtonRightClicked:")]
		private void ButtonRightClicked(Foundation.NSObject sender)
		{
			ColumnAction(rightAction);
		}
		/// <summary>
		/// The early return covers an unconnected or released countdown outlet; in that case the
		/// buttons are left untouched too. A null countdown hides the label while its text is still
		/// set to "0" through GetValueOrDefault. buttonsEnabled needs at least two entries.
		/// </summary>
		public void SearchFunction(bool flag, int? countdown, bool[] buttonsEnabled)
		{
			FunctionToken.CheckFile(
				new PluginQueue(
				() => {
					if (lblCountdown == null)
					{
						return;
					}
					lblCountdown.Hidden = countdown == null;
					lblCountdown.CheckFile(DriveTree.CloseDisk(268853), countdown.GetValueOrDefault().ToString());
					btnLeft.Enabled = buttonsEnabled[leftIndex];
					btnRight.Enabled = buttonsEnabled[rightIndex];
				}
			));
		}
		public void Close()
		{
			ListDomain();
		}
		/// <summary>
		/// A direct cast, so a window of another type throws InvalidCastException.
		/// </summary>
		public AspectScope GenerateDomain
		{
			get
			{
				return (AspectScope)this.Window;
			}
		}
		public Action<AspectService> ColumnAction
		{
			private get
			{
				return this.columnAction;
			}
			set
			{
				this.columnAction = value;
			}
		}
		public ActivatorList<string> FooterAction
		{
			private get
			{
				return this.footerAction;
			}
			set
			{
				this.footerAction = value;
			}
		}
		/// <summary>
		/// Each outlet is set to null after disposal, so null checks such as the one in
		/// SearchFunction see it as gone.
		/// </summary>
		private void ReleaseDesignerOutlets()
		{
			if (imgApp != null)
			{
				imgApp.Dispose();
				imgApp = null;
			}
			if (lblDescription != null)
			{
				lblDescription.Dispose();
				lblDescription = null;
			}
			if (lblCountdown != null)
			{
				lblCountdown.Dispose();
				lblCountdown = null;
			}
			if (btnLeft != null)
			{
				btnLeft.Dispose();
				btnLeft = null;
			}
			if (btnRight != null)
			{
				btnRight.Dispose();
				btnRight = null;
			}
		}
		/// <summary>
		/// Outlets are backed by private fields, and nib loading assigns them through these
		/// properties.
		/// </summary>
		[Foundation.Outlet]
		private NSButton btnLeft
		{
			get
			{
				return this.leftButton;
			}
			set
			{
				this.leftButton = value;
			}
		}
		[Foundation.Outlet]
		private NSButton btnRight
		{
			get
			{
				return this.rightButton;
			}
			set
			{
				this.rightButton = value;
			}
		}
		[Foundation.Outlet]
		private NSImageView imgApp
		{
			get
			{
				return this.appImage;
			}
			set
			{
				this.appImage = value;
			}
		}
		[Foundation.Outlet]
		private DiskManager lblCountdown
		{
			get
			{
				return this.countdownLabel;
			}
			set
			{
				this.countdownLabel = value;
			}
		}
		[Foundation.Outlet]
		private DiskManager lblDescription
		{
			get
			{
				return this.descriptionLabel;
			}
			set
			{
				this.descriptionLabel = value;
			}
		}
	}
}
