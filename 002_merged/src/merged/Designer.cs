/*
 * Declares the interface outlets of two controllers, binding EditorLayout to the Objective-C name
 * SDKContactUsViewController and ControlAttribute to SDKCreateAccountController. The outlets are
 * disposed by each class's ReleaseDesignerOutlets, and ControlAttribute's two password outlets are
 * secure text fields.
 */
using System.CodeDom.Compiler;
using Foundation;
using ObjCRuntime;

namespace merged
{
	[Register("SDKContactUsViewController")]
    public partial class EditorLayout
	{
		[Outlet]
		private SolutionLoader lblTime { get; set; }

		[Outlet]
		private StoreContext linkEmail { get; set; }

		[Outlet]
		private StoreContext linkLicenseStatus { get; set; }

		[Outlet]
		private StoreContext linkSupportPage { get; set; }
	}

	[Register("SDKCreateAccountController")]
	partial class ControlAttribute
	{
		[Outlet]
		AppKit.NSButton btnCreate { get; set; }

		[Outlet]
		AppKit.NSTextField lblEmail { get; set; }

		[Outlet]
		AppKit.NSTextField lblPassword { get; set; }

		[Outlet]
		AppKit.NSTextField lblRepeatPassword { get; set; }

		[Outlet]
		StoreContext linkTerms { get; set; }

		[Outlet]
		AppKit.NSTextField txtEmail { get; set; }

		[Outlet]
		AppKit.NSSecureTextField txtPassword { get; set; }

		[Outlet]
		AppKit.NSSecureTextField txtRepeatPassword { get; set; }
	}
}
