using System;
using Foundation;
using AppKit;

namespace merged
{
	/// <summary>
	/// The path rename dialog (AddinLayout.pathRenameView), written from its presenter
	/// BuilderManager: SearchTextFile shows it modally over its window (DeviceInfo) with the list
	/// file (Process) and the folder (ReplaceVector) in its fields; its buttons hand the user's
	/// choice to Action (cancel, go on, the other way on, check, browse); the check's result and
	/// output path come back through ShowStore and DeletePane; Close ends the window.
	/// </summary>
	[Register("SDKPathRenameController")]
	public sealed class PathRenameController : PackageOptions, FunctionOptions
	{
		Action<MenuItemSettings> choice = delegate { };

		public PathRenameController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public PathRenameController(NSCoder coder) : base(coder)
		{
		}

		public PathRenameController() : base("SDKPathRename")
		{
		}

		public DeviceInfo UnregisterMenu
		{
			get { return (DeviceInfo)base.Window; }
		}

		/// <summary>
		/// The outlets, once the window (and so the nib) is loaded.
		/// </summary>
		PathRenameController Outlets
		{
			get { return UnregisterMenu == null ? null : this; }
		}

		public Action<MenuItemSettings> Action
		{
			set { choice = value; }
		}

		public string Process
		{
			get { return Outlets.txtListFile.StringValue; }
			set { Outlets.txtListFile.StringValue = value ?? ""; }
		}

		public string ReplaceVector
		{
			get { return Outlets.txtFolder.StringValue; }
			set { Outlets.txtFolder.StringValue = value ?? ""; }
		}

		/// <summary>
		/// The output path of the last check.
		/// </summary>
		public string DeletePane
		{
			set { Outlets.lblOutput.StringValue = value ?? ""; }
		}

		/// <summary>
		/// Whether the last check passed: only then can the dialog go on.
		/// </summary>
		public bool ShowStore
		{
			set { Outlets.btnContinue.Enabled = Outlets.btnContinueOther.Enabled = value; }
		}

		public void SearchTextFile()
		{
			QuoteNode();
		}

		public void Close()
		{
			CloseDevice();
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			btnCancel.Activated += (sender, e) => choice(MenuItemSettings.urlInitialized);
			btnContinue.Activated += (sender, e) => choice(MenuItemSettings.userDataHandle);
			btnContinueOther.Activated += (sender, e) => choice(MenuItemSettings.childOutput);
			btnCheck.Activated += (sender, e) => choice(MenuItemSettings.idHandle);
			btnBrowse.Activated += (sender, e) => choice(MenuItemSettings.managerAvailable);
		}

		[Outlet]
		NSTextField txtListFile { get; set; }
		[Outlet]
		NSTextField txtFolder { get; set; }
		[Outlet]
		NSTextField lblOutput { get; set; }
		[Outlet]
		NSButton btnCancel { get; set; }
		[Outlet]
		NSButton btnContinue { get; set; }
		[Outlet]
		NSButton btnContinueOther { get; set; }
		[Outlet]
		NSButton btnCheck { get; set; }
		[Outlet]
		NSButton btnBrowse { get; set; }
	}
}
