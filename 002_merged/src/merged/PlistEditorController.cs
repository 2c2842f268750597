using System;
using Foundation;
using AppKit;

namespace merged
{
	/// <summary>
	/// The plist editor (AddinLayout.plistEditorView), written from its presenter TreeNodeEventArgs:
	/// SearchTextFile shows the file's text modally; the edit button asks to edit (nameList), the
	/// save button hands the text to be saved (handlerEnabled), the revert button hands it to be
	/// checked against the loaded text (colorDisposed); UnregisterView makes the text editable or
	/// read-only; Close ends the window.
	/// </summary>
	[Register("SDKPlistEditorController")]
	public sealed class PlistEditorController : PackageOptions, LineInfo
	{
		public event FunctionAttribute nameList = delegate { };
		public event Action<string> handlerEnabled = delegate { };
		public event Action<string> colorDisposed = delegate { };

		public PlistEditorController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public PlistEditorController(NSCoder coder) : base(coder)
		{
		}

		public PlistEditorController() : base("SDKPlistEditor")
		{
		}

		/// <summary>
		/// The outlets, once the window (and so the nib) is loaded.
		/// </summary>
		PlistEditorController Outlets
		{
			get { return Window == null ? null : this; }
		}

		/// <summary>
		/// The text of the file.
		/// </summary>
		public string ExtractDialog
		{
			set { DeviceDictionary.TestBuilder(() => Outlets.txtPlist.Value = value); }
		}

		/// <summary>
		/// The window's title.
		/// </summary>
		public string JoinEmulator
		{
			set { DeviceDictionary.TestBuilder(() => Window.Title = value); }
		}

		/// <summary>
		/// True makes the text editable and enables saving and reverting; false makes it read-only.
		/// </summary>
		public void UnregisterView(bool p0)
		{
			DeviceDictionary.TestBuilder(() => {
				Outlets.txtPlist.Editable = p0;
				btnEdit.Enabled = !p0;
				btnSave.Enabled = p0;
				btnRevert.Enabled = p0;
			});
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
			btnEdit.Activated += (sender, e) => nameList();
			btnSave.Activated += (sender, e) => handlerEnabled(txtPlist.Value);
			btnRevert.Activated += (sender, e) => colorDisposed(txtPlist.Value);
			btnClose.Activated += (sender, e) => CloseDevice();
		}

		[Outlet]
		NSTextView txtPlist { get; set; }
		[Outlet]
		NSButton btnEdit { get; set; }
		[Outlet]
		NSButton btnSave { get; set; }
		[Outlet]
		NSButton btnRevert { get; set; }
		[Outlet]
		NSButton btnClose { get; set; }
	}
}
