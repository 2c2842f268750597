using System;
using System.Diagnostics;
using Foundation;
using AppKit;
using System.Linq; using System.Collections.Specialized;
namespace merged {
	[Register ("SDKAboutViewController")]
	public sealed class BookmarkEditor : PackageOptions, norbera.services.SelectionResolver {
		public BookmarkEditor (IntPtr handle) : base (handle)
		{
		}

		// Called when created from unmanaged code
		[Export("initWithCoder:")]
		public BookmarkEditor (NSCoder coder) : base (coder)
		{
		}

		public BookmarkEditor () : base (MemoryDesigner.PublishResource(338))
		{
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
		}

		/// <summary>
		/// Casting the controller's window throws InvalidCastException if the window is of another
		/// type.
		/// </summary>
		public DirectoryOptions UnregisterMenu {
			get { return (DirectoryOptions)base.Window; }
		}

		public void SearchTextFile(ContextList icoStream, string title, string version, string website, string user) {
			DeviceDictionary.TestBuilder(delegate {
				UnregisterMenu.Title = MemoryDesigner.PublishResource(363) + title;
				imgIcon.Image = NSImage.FromStream(icoStream.ToggleRegistry());
				lblTitle.DeleteBitmap(MemoryDesigner.PublishResource(376), title);
				lblTitle.Alignment = NSTextAlignment.Center;
				lblVersion.DeleteBitmap(MemoryDesigner.PublishResource(399), version);
				// The second value is the build date, which is empty when the date lookup fails.
				lblVersion.DeleteBitmap(MemoryDesigner.PublishResource(428), FormatDialog());
				lblVersion.Alignment = NSTextAlignment.Center;
				btnLearnAbout.Activated += delegate { Process.Start(website); };
				var linkStr = ActivityProvider.UpdateFunction(true, true, false, MemoryDesigner.PublishResource(455));
				var copyStr = string.Format(MemoryDesigner.PublishResource(482), DateTime.Now.Year.ToString(), user);
				linkyTerms.UncheckEditor(linkStr + copyStr, false, NSFont.SystemFontOfSize(11));
				linkyTerms.managerAvailable += ControlDictionary.QuoteBookmark;
				QuoteNode();
			});
		}

		private string FormatDialog()
		{
			try {
				// The build date is the entry assembly's file creation time in UTC. Any failure,
				// such as a null entry assembly, yields empty text.
				DateTime fileWriteDate = System.IO.File.GetCreationTimeUtc(System.Reflection.Assembly.GetEntryAssembly ().Location);
				return fileWriteDate.ToString (MemoryDesigner.PublishResource(277));
			} catch {
				return "";
			}
		}

		[Outlet]
		private NSButton btnLearnAbout { get; set; }
		[Outlet]
		private NSImageView imgIcon { get; set; }
		[Outlet]
		private SolutionLoader lblTitle { get; set; }
		[Outlet]
		private SolutionLoader lblVersion { get; set; }
		[Outlet]
		private ActivityProvider linkyTerms { get; set; }

		[Action ("LicensingClicked:")]
		private void ReplacePackage (NSObject sender)
		{
			// PathForResource returns null when the bundled file is absent, and string.Format then
			// inserts empty text.
			Process.Start (MemoryDesigner.PublishResource(296), string.Format (
				MemoryDesigner.PublishResource(305), 
				NSBundle.MainBundle.PathForResource (MemoryDesigner.PublishResource(316), MemoryDesigner.PublishResource(331))));
		}

		/// <summary>
		/// Disposes each outlet and sets it to null, so a later call skips it. Outlets that are
		/// already null are left alone.
		/// </summary>
		void ConnectMemory ()
		{
			if (btnLearnAbout != null) {
				btnLearnAbout.Dispose ();
				btnLearnAbout = null;
			}

			if (imgIcon != null) {
				imgIcon.Dispose ();
				imgIcon = null;
			}

			if (lblTitle != null) {
				lblTitle.Dispose ();
				lblTitle = null;
			}

			if (lblVersion != null) {
				lblVersion.Dispose ();
				lblVersion = null;
			}

			if (linkyTerms != null) {
				linkyTerms.Dispose ();
				linkyTerms = null;
			}
		}
	}
}
