using System;
using Foundation;
using AppKit;

namespace merged
{
	/// <summary>
	/// The licence view (AddinLayout.viewLicenseView), written from its presenter CommandConverter:
	/// SearchTextFile shows the licence state in its window (sdkdemo.SdkViewLicenseWindow) modally;
	/// each button hands the user's choice to action (activate, deactivate, copy the client id, buy,
	/// close); Close ends the window.
	/// </summary>
	[Register("SDKViewLicenseViewController")]
	public sealed class LicenseViewController : PackageOptions, BitmapToken
	{
		Action<MenuLoader> choice = delegate { };

		public LicenseViewController(IntPtr handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public LicenseViewController(NSCoder coder) : base(coder)
		{
		}

		public LicenseViewController() : base("SDKViewLicense")
		{
		}

		public sdkdemo.SdkViewLicenseWindow UnregisterMenu
		{
			get { return (sdkdemo.SdkViewLicenseWindow)base.Window; }
		}

		public Action<MenuLoader> action
		{
			set { choice = value; }
		}

		/// <summary>
		/// The message, the product's long name and short name, whether the purchase link is on, the
		/// licence's date, the version label, the icon, the licensee's line and the client id.
		/// </summary>
		public void SearchTextFile(string key, string publishedFile, string mailNickname, bool editWindow, DateTime datCreated, string description, ContextList invoker, String md5, string filename)
		{
			DeviceDictionary.TestBuilder(delegate {
				UnregisterMenu.Title = mailNickname;
				imgIcon.Image = NSImage.FromStream(invoker.ToggleRegistry());
				lblMessage.StringValue = key;
				lblProduct.StringValue = publishedFile + " " + description;
				lblLicensee.StringValue = md5 ?? "";
				lblDate.StringValue = datCreated.ToShortDateString();
				lblClientId.StringValue = filename ?? "";
				btnPurchase.Enabled = editWindow;
				QuoteNode();
			});
		}

		public void Close()
		{
			CloseDevice();
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			btnActivate.Activated += (sender, e) => choice(MenuLoader.urlInitialized);
			btnDeactivate.Activated += (sender, e) => choice(MenuLoader.userDataHandle);
			btnCopyClientId.Activated += (sender, e) => choice(MenuLoader.childOutput);
			btnPurchase.Activated += (sender, e) => choice(MenuLoader.idHandle);
			btnClose.Activated += (sender, e) => { choice(MenuLoader.managerAvailable); CloseDevice(); };
		}

		[Outlet]
		NSImageView imgIcon { get; set; }
		[Outlet]
		NSTextField lblMessage { get; set; }
		[Outlet]
		NSTextField lblProduct { get; set; }
		[Outlet]
		NSTextField lblLicensee { get; set; }
		[Outlet]
		NSTextField lblDate { get; set; }
		[Outlet]
		NSTextField lblClientId { get; set; }
		[Outlet]
		NSButton btnActivate { get; set; }
		[Outlet]
		NSButton btnDeactivate { get; set; }
		[Outlet]
		NSButton btnCopyClientId { get; set; }
		[Outlet]
		NSButton btnPurchase { get; set; }
		[Outlet]
		NSButton btnClose { get; set; }
	}
}
