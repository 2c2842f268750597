using System;
using System.Collections.Generic;

using Foundation;
using AppKit;

namespace merged
{
	/// <summary>
	/// Registered under the name the XIB refers to, so renaming the register string breaks loading
	/// from the nib.
	/// </summary>
	[Register ("MainMenuController")]
	public sealed class SelectionSite : NSViewController
	{
		#region Constructors - Register, Init, Init With Coder, Init With NibName
		// Called when created from unmanaged code
		public SelectionSite (IntPtr handle) 
			: base (handle)
		{
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public SelectionSite (NSCoder coder) 
			: base (coder)
		{
			Initialize ();
		}
		
		// Call to load from the XIB/NIB file
		public SelectionSite () 
			: base (MenuScope.ResolveTextFile(109515), NSBundle.MainBundle)
		{
			Initialize ();
		}

		#endregion

		#region Event Handlers

		public event NetworkContext EditPlistRequested;

		public event NetworkContext RecoverPinRequested;

		public event NetworkContext ResetPinRequested;

		public event Action<bool> LookForDeletedDataToggled;

		public event NetworkContext AboutRequested;

		public event NetworkContext PreferencesRequested;

		public event NetworkContext ContactSupportRequested;

		public event NetworkContext OnlineHelpRequested;

		public event NetworkContext RateUsRequested;

		public event NetworkContext SpecialistDataServicesRequested;

		public event NetworkContext ViewLicenseRequested;

		#endregion

		#region Helper Methods

		private void Initialize ()
		{
		}

		/// <summary>
		/// Outlets are connected only from this point on, so menu configuration cannot move into
		/// Initialize or the constructors.
		/// </summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			// Setup up the menu
			fileMenu.Configuration = Dialog.PrintDatabase;
			fileMenu.OriginatorName = MenuScope.ResolveTextFile(109471);
			extractMenu.Configuration = Dialog.AttachBitmap;
			// With this set, the extract menu blocks its actions while nothing is selected.
			extractMenu.BlockActionsWhenNoSelection = true;
			extractMenu.OriginatorName = MenuScope.ResolveTextFile(109490);
		}

		public void HideMenuGroup(ConfigService desc, bool b)
		{
			// Hiding is deferred to the main thread, so it happens after this call returns and
			// callers may invoke it from any thread.
			BeginInvokeOnMainThread(() => desc.HideGroup(b));
		}

		public bool MenusEnabled
		{
			set
			{
				// Only the top-level items of globalMenu are touched; their submenus keep their
				// own Enabled states.
				foreach (var item in globalMenu.ItemArray())
				{
					item.Enabled = value;
				}
			}
		}

		public void EnableMenusExcept(List<string> menuTitles)
		{
			foreach (var item in globalMenu.ItemArray())
			{
				// Titles are matched exactly against the current item titles, so an item retitled
				// at runtime (such as the license item) must be listed under its new title to stay
				// disabled.
				item.Enabled = !menuTitles.Contains (item.Title);
			}
		}

		public string LicenseMenuTitle
		{
			set
			{
				this.licenseMenuItem.Title = value;
			}
		}

		public ConfigService FileMenu
		{
			get { return fileMenu; }
		}

		public ConfigService ExtractMenu
		{
			get { return extractMenu; }
		}

		public bool RecoverPinEnabled
		{
			set
			{
				// The outlet is only written inside the callback passed here, so the value lands
				// when that callback runs rather than when the setter returns.
				IconStream.ResolveTextFile(() => this.recoverPinMenuItem.Enabled = value);
			}
		}

		public bool ResetPinEnabled
		{
			set
			{
				IconStream.ResolveTextFile(() => this.resetPinMenuItem.Enabled = value);
			}
		}
		#endregion

		#region Outlets

		[Outlet]
		private NSMenuItem BSItem { get; set; }

		[Outlet]
		private ConfigService extractMenu { get; set; }

		[Outlet]
		private ConfigService fileMenu { get; set; }

		[Outlet]
		private NSMenu globalMenu { get; set; }

		[Outlet]
		private NSMenuItem licenseMenuItem { get; set; }

		[Outlet]
		private NSMenuItem recoverPinMenuItem { get; set; }

		[Outlet]
		private NSMenuItem resetPinMenuItem { get; set; }

		#endregion

		#region Actions

		[Action ("AboutClicked:")]
		private void AboutClicked (NSObject sender)
		{
			// Every handler raises its event without a null check, so a click throws if the app
			// has not subscribed to that event.
			AboutRequested ();
		}

		[Action ("ContactSupportClicked:")]
		private void ContactSupportClicked (NSObject sender)
		{
			ContactSupportRequested ();
		}

		[Action ("LookForDeletedDataClicked:")]
		private void LookForDeletedDataClicked (NSObject sender)
		{
			var item = (NSMenuItem)sender;
			// The menu item's own check state is the only record of the toggle: it is flipped here
			// and the new value is passed on, so clicking twice returns to the first state.
			if (item.State == NSCellStateValue.On)
			{
				item.State = NSCellStateValue.Off;
				LookForDeletedDataToggled (false);
				return;
			}
			item.State = NSCellStateValue.On;
			LookForDeletedDataToggled (true);
		}

		[Action ("OnlineHelpClicked:")]
		private void OnlineHelpClicked (NSObject sender)
		{
			OnlineHelpRequested ();
		}

		[Action ("PreferencesClicked:")]
		private void PreferencesClicked (NSObject sender)
		{
			PreferencesRequested ();
		}

		[Action ("RateUsClicked:")]
		private void RateUsClicked (NSObject sender)
		{
			RateUsRequested ();
		}

		[Action ("RecoverRestrictionsPinClicked:")]
		private void RecoverRestrictionsPinClicked (NSObject sender)
		{
			RecoverPinRequested ();
		}

		[Action ("ResetRestrictionsPinClicked:")]
		private void ResetRestrictionsPinClicked (NSObject sender)
		{
			ResetPinRequested ();
		}

		[Action ("SpecialistDataServicesClicked:")]
		private void SpecialistDataServicesClicked (NSObject sender)
		{
			SpecialistDataServicesRequested ();
		}

		[Action ("ViewEditPlistClicked:")]
		private void ViewEditPlistClicked (NSObject sender)
		{
			EditPlistRequested ();
		}

		[Action ("ViewLicenseClicked:")]
		private void ViewLicenseClicked (NSObject sender)
		{
			ViewLicenseRequested ();
		}

		#endregion

		#region Designer Outlets

		/// <summary>
		/// Each outlet is disposed and cleared once; the null checks make repeat calls harmless.
		/// </summary>
		private void ReleaseDesignerOutlets ()
		{
			if (BSItem != null)
			{
				BSItem.Dispose ();
				BSItem = null;
			}

			if (extractMenu != null)
			{
				extractMenu.Dispose ();
				extractMenu = null;
			}

			if (fileMenu != null)
			{
				fileMenu.Dispose ();
				fileMenu = null;
			}

			if (globalMenu != null)
			{
				globalMenu.Dispose ();
				globalMenu = null;
			}

			if (licenseMenuItem != null)
			{
				licenseMenuItem.Dispose ();
				licenseMenuItem = null;
			}

			if (recoverPinMenuItem != null)
			{
				recoverPinMenuItem.Dispose ();
				recoverPinMenuItem = null;
			}

			if (resetPinMenuItem != null)
			{
				resetPinMenuItem.Dispose ();
				resetPinMenuItem = null;
			}
		}

		#endregion
	}
}
