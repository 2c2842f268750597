#pragma warning disable 1591

namespace merged
{
	[Foundation.Register ("MainWindowController")]
	partial class StreamScope
	{
		[Foundation.Outlet]
		AppKit.NSMenu addDataMenu { get; set; }

		[Foundation.Outlet]
		AppKit.NSPopUpButton addDataPopdown { get; set; }

		[Foundation.Outlet]
		AppKit.NSPopUpButtonCell addDataSelect { get; set; }

		[Foundation.Outlet]
		AppKit.NSToolbarItem addDataSpacer { get; set; }

		[Foundation.Outlet]
		AppKit.NSView backupDetailsView { get; set; }

		[Foundation.Outlet]
		AppKit.NSBox boxReminder { get; set; }

		[Foundation.Outlet]
		AppKit.NSButton btnLicenseActivate { get; set; }

		[Foundation.Outlet]
		AppKit.NSButton btnNeedHelp { get; set; }

		[Foundation.Outlet]
		AppKit.NSButton btnPassword { get; set; }

		[Foundation.Outlet]
		AppKit.NSButton btnPurchase { get; set; }

		[Foundation.Outlet]
		ImageList imgCloseReminder { get; set; }

		[Foundation.Outlet]
		AppKit.NSTextField lblPassword { get; set; }

		[Foundation.Outlet]
		AppKit.NSTextField lblVersion { get; set; }

		[Foundation.Outlet]
		StoreContext linkCredentials { get; set; }

		[Foundation.Outlet]
		AppKit.NSProgressIndicator loadingIcon { get; set; }

		[Foundation.Outlet]
		AppKit.NSView loadingLabel { get; set; }

		[Foundation.Outlet]
		AppKit.NSView loadingScreenView { get; set; }

		[Foundation.Outlet]
		AppKit.NSView loadingView { get; set; }

		[Foundation.Outlet]
		AppKit.NSProgressIndicator loadingViewSpinner { get; set; }

		[Foundation.Outlet]
		ActivityProvider lowerTextPassword { get; set; }

		[Foundation.Outlet]
		SymbolTree menuBackups { get; set; }

		[Foundation.Outlet]
		AppKit.NSButton mockIntroNotNow { get; set; }

		[Foundation.Outlet]
		AppKit.NSButton mockIntroShowMe { get; set; }

		[Foundation.Outlet]
		AppKit.NSView mockIntroView { get; set; }

		[Foundation.Outlet]
		AppKit.NSView navMargin { get; set; }

		[Foundation.Outlet]
		AppKit.NSView pnlPassword { get; set; }

		[Foundation.Outlet]
		AppKit.NSView RHSTitleBar { get; set; }

		[Foundation.Outlet]
		AppKit.NSImageView RHSTitleBarImage { get; set; }

		[Foundation.Outlet]
		AppKit.NSBox RHSTitleBarLine { get; set; }

		[Foundation.Outlet]
		AppKit.NSTextField RHSTitleBarText { get; set; }

		[Foundation.Outlet]
		AppKit.NSView RHSView { get; set; }

		[Foundation.Outlet]
		AppKit.NSView RightPanel { get; set; }

		[Foundation.Outlet]
		AppKit.NSView tbCustomSpace { get; set; }

		[Foundation.Outlet]
		AppKit.NSToolbarItem tbNavMargin { get; set; }

		[Foundation.Outlet]
		AppKit.NSToolbarItem tbPurchase { get; set; }

		[Foundation.Outlet]
		AppKit.NSToolbarItem tbPurchaseReflect { get; set; }

		[Foundation.Outlet]
		AppKit.NSToolbarItem tbTitle { get; set; }

		[Foundation.Outlet]
		AppKit.NSTextField tbTitleText { get; set; }

		[Foundation.Outlet]
		AppKit.NSBox topBarBorderBox { get; set; }

		[Foundation.Outlet]
		AppKit.NSSecureTextField txtPassword { get; set; }

		[Foundation.Outlet]
		DockingPaneLayout welcomeConnectDetail { get; set; }

		[Foundation.Outlet]
		AppKit.NSTextField welcomeConnectTitle { get; set; }

		[Foundation.Outlet]
		AppKit.NSImageView welcomeImage1 { get; set; }

		[Foundation.Outlet]
		AppKit.NSImageView welcomeImage2 { get; set; }

		[Foundation.Outlet]
		AppKit.NSImageView welcomeImage3 { get; set; }

		[Foundation.Outlet]
		AppKit.NSImageView welcomeImage4 { get; set; }

		[Foundation.Outlet]
		AppKit.NSImageView welcomeImage5 { get; set; }

		[Foundation.Outlet]
		DockingPaneLayout welcomePickDetail { get; set; }

		[Foundation.Outlet]
		AppKit.NSTextField welcomePickTitle { get; set; }

		[Foundation.Outlet]
		DockingPaneLayout welcomePlusDetail { get; set; }

		[Foundation.Outlet]
		AppKit.NSTextField welcomePlusTitle { get; set; }

		[Foundation.Outlet]
		DockingPaneLayout welcomePrivacy { get; set; }

		[Foundation.Outlet]
		DockingPaneLayout welcomeScreenTimeDetail { get; set; }

		[Foundation.Outlet]
		AppKit.NSTextField welcomeScreenTimeTitle { get; set; }

		[Foundation.Outlet]
		DockingPaneLayout welcomeUpgradeDetail { get; set; }

		[Foundation.Outlet]
		AppKit.NSTextField welcomeUpgradeTitle { get; set; }

		[Foundation.Outlet]
		AppKit.NSView welcomeView { get; set; }

		[Foundation.Action ("AddLocationClicked:")]
		partial void AddLocationClicked (Foundation.NSObject sender);
		
		void ReleaseDesignerOutlets ()
		{
			if (addDataMenu != null) {
				addDataMenu.Dispose ();
				addDataMenu = null;
			}
			
			if (addDataPopdown != null) {
				addDataPopdown.Dispose ();
				addDataPopdown = null;
			}
			
			if (addDataSelect != null) {
				addDataSelect.Dispose ();
				addDataSelect = null;
			}
			
			if (addDataSpacer != null) {
				addDataSpacer.Dispose ();
				addDataSpacer = null;
			}
			
			if (backupDetailsView != null) {
				backupDetailsView.Dispose ();
				backupDetailsView = null;
			}
			
			if (boxReminder != null) {
				boxReminder.Dispose ();
				boxReminder = null;
			}
			
			if (btnLicenseActivate != null) {
				btnLicenseActivate.Dispose ();
				btnLicenseActivate = null;
			}
			
			if (btnNeedHelp != null) {
				btnNeedHelp.Dispose ();
				btnNeedHelp = null;
			}
			
			if (btnPassword != null) {
				btnPassword.Dispose ();
				btnPassword = null;
			}
			
			if (btnPurchase != null) {
				btnPurchase.Dispose ();
				btnPurchase = null;
			}
			
			if (imgCloseReminder != null) {
				imgCloseReminder.Dispose ();
				imgCloseReminder = null;
			}
			
			if (lblPassword != null) {
				lblPassword.Dispose ();
				lblPassword = null;
			}
			
			if (lblVersion != null) {
				lblVersion.Dispose ();
				lblVersion = null;
			}
			
			if (linkCredentials != null) {
				linkCredentials.Dispose ();
				linkCredentials = null;
			}
			
			if (loadingIcon != null) {
				loadingIcon.Dispose ();
				loadingIcon = null;
			}
			
			if (loadingLabel != null) {
				loadingLabel.Dispose ();
				loadingLabel = null;
			}
			
			if (loadingScreenView != null) {
				loadingScreenView.Dispose ();
				loadingScreenView = null;
			}
			
			if (loadingView != null) {
				loadingView.Dispose ();
				loadingView = null;
			}
			
			if (loadingViewSpinner != null) {
				loadingViewSpinner.Dispose ();
				loadingViewSpinner = null;
			}
			
			if (lowerTextPassword != null) {
				lowerTextPassword.Dispose ();
				lowerTextPassword = null;
			}
			
			if (menuBackups != null) {
				menuBackups.Dispose ();
				menuBackups = null;
			}
			
			if (mockIntroNotNow != null) {
				mockIntroNotNow.Dispose ();
				mockIntroNotNow = null;
			}
			
			if (mockIntroShowMe != null) {
				mockIntroShowMe.Dispose ();
				mockIntroShowMe = null;
			}
			
			if (mockIntroView != null) {
				mockIntroView.Dispose ();
				mockIntroView = null;
			}
			
			if (navMargin != null) {
				navMargin.Dispose ();
				navMargin = null;
			}
			
			if (pnlPassword != null) {
				pnlPassword.Dispose ();
				pnlPassword = null;
			}
			
			if (RHSTitleBar != null) {
				RHSTitleBar.Dispose ();
				RHSTitleBar = null;
			}
			
			if (RHSTitleBarImage != null) {
				RHSTitleBarImage.Dispose ();
				RHSTitleBarImage = null;
			}
			
			if (RHSTitleBarLine != null) {
				RHSTitleBarLine.Dispose ();
				RHSTitleBarLine = null;
			}
			
			if (RHSTitleBarText != null) {
				RHSTitleBarText.Dispose ();
				RHSTitleBarText = null;
			}

			if (RHSView != null) {
				RHSView.Dispose ();
				RHSView = null;
			}

			if (RightPanel != null) {
				RightPanel.Dispose ();
				RightPanel = null;
			}
			
			if (tbCustomSpace != null) {
				tbCustomSpace.Dispose ();
				tbCustomSpace = null;
			}
			
			if (tbNavMargin != null) {
				tbNavMargin.Dispose ();
				tbNavMargin = null;
			}
			
			if (tbPurchase != null) {
				tbPurchase.Dispose ();
				tbPurchase = null;
			}
			
			if (tbPurchaseReflect != null) {
				tbPurchaseReflect.Dispose ();
				tbPurchaseReflect = null;
			}
			
			if (tbTitle != null) {
				tbTitle.Dispose ();
				tbTitle = null;
			}
			
			if (tbTitleText != null) {
				tbTitleText.Dispose ();
				tbTitleText = null;
			}
			
			if (topBarBorderBox != null) {
				topBarBorderBox.Dispose ();
				topBarBorderBox = null;
			}
			
			if (txtPassword != null) {
				txtPassword.Dispose ();
				txtPassword = null;
			}
			
			if (welcomeConnectDetail != null) {
				welcomeConnectDetail.Dispose ();
				welcomeConnectDetail = null;
			}
			
			if (welcomeConnectTitle != null) {
				welcomeConnectTitle.Dispose ();
				welcomeConnectTitle = null;
			}
			
			if (welcomeImage1 != null) {
				welcomeImage1.Dispose ();
				welcomeImage1 = null;
			}
			
			if (welcomeImage2 != null) {
				welcomeImage2.Dispose ();
				welcomeImage2 = null;
			}
			
			if (welcomeImage3 != null) {
				welcomeImage3.Dispose ();
				welcomeImage3 = null;
			}
			
			if (welcomeImage4 != null) {
				welcomeImage4.Dispose ();
				welcomeImage4 = null;
			}
			
			if (welcomeImage5 != null) {
				welcomeImage5.Dispose ();
				welcomeImage5 = null;
			}
			
			if (welcomePickDetail != null) {
				welcomePickDetail.Dispose ();
				welcomePickDetail = null;
			}
			
			if (welcomePickTitle != null) {
				welcomePickTitle.Dispose ();
				welcomePickTitle = null;
			}
			
			if (welcomePlusDetail != null) {
				welcomePlusDetail.Dispose ();
				welcomePlusDetail = null;
			}
			
			if (welcomePlusTitle != null) {
				welcomePlusTitle.Dispose ();
				welcomePlusTitle = null;
			}
			
			if (welcomePrivacy != null) {
				welcomePrivacy.Dispose ();
				welcomePrivacy = null;
			}
			
			if (welcomeScreenTimeDetail != null) {
				welcomeScreenTimeDetail.Dispose ();
				welcomeScreenTimeDetail = null;
			}
			
			if (welcomeScreenTimeTitle != null) {
				welcomeScreenTimeTitle.Dispose ();
				welcomeScreenTimeTitle = null;
			}
			
			if (welcomeUpgradeDetail != null) {
				welcomeUpgradeDetail.Dispose ();
				welcomeUpgradeDetail = null;
			}
			
			if (welcomeUpgradeTitle != null) {
				welcomeUpgradeTitle.Dispose ();
				welcomeUpgradeTitle = null;
			}

			if (welcomeView != null) {
				welcomeView.Dispose ();
				welcomeView = null;
			}
		}
	}
}
