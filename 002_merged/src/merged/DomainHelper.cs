/*
 * Fills an about dialog with an app name, an icon, details text, the current year and two
 * clickable links, and closes it when OK is pressed. OrderImage packs its arguments into a
 * StubEventArgs and hands that object's CopyAddin to FileHelper.GenerateTemplate. That method
 * writes every outlet and wires both links. Each link's handler starts a process on the URL string
 * it was given.
 */
using System;
using System.Diagnostics;
using System.IO;
using Foundation;
using AppKit;

#pragma warning disable 1591

namespace merged
{
	[Register ("SDKAboutViewController")]
	public sealed class DomainHelper : ClientInfo, DialogResolver
	{
		[System.Diagnostics.DebuggerBrowsableAttribute (System.Diagnostics.DebuggerBrowsableState.Never)]
		NSImageView iconView;

		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		TreeNodeSettings detailsLabel;

		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		TreeNodeSettings titleLabel;

		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		Partition websiteLink;

		[System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
		Partition termsLink;

		public DomainHelper (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public DomainHelper (NSCoder coder) : base (coder)
		{
		}

		public DomainHelper () : base (SelectionScope.CopyAddin(297049))
		{
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
		}

		/// <summary>
		/// Casts the hosting window to CommandLoader, so it throws InvalidCastException when the
		/// view lives in any other window type.
		/// </summary>
		public CommandLoader SortPciture { get { return (CommandLoader)Window; } }

		public void OrderImage (ActionConverter icon, string appName, string details, string websiteUrl, string termsUrl)
		{
			DomainHelper.StubEventArgs t = new DomainHelper.StubEventArgs();
			t.appName = appName;
			t.icon = icon;
			t.details = details;
			t.websiteUrl = websiteUrl;
			t.termsUrl = termsUrl;
			t.owner = this;
			FileHelper.GenerateTemplate(new BuilderInfo(t.CopyAddin));
		}

		[Action("OkClicked:")]
		void OkClicked(NSObject sender) {
			EditActivator();
		}

		[Outlet]
		AppKit.NSImageView imgIcon {
			get { return iconView; }
			set { iconView = value; }
		}

		[Outlet]
		TreeNodeSettings lblDetails {
			get { return detailsLabel; }
			set { detailsLabel = value; }
		}

		[Outlet]
		TreeNodeSettings lblTitle {
			get { return titleLabel; }
			set { titleLabel = value; }
		}

		[Outlet]
		Partition linkZallarex {
			get { return websiteLink; }
			set { websiteLink = value; }
		}

		[Outlet]
		Partition linkTerms {
			get { return termsLink; }
			set { termsLink = value; }
		}

		/// <summary>
		/// Disposes and nulls each of the five outlets; the null checks make a repeat call do
		/// nothing.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (imgIcon != null) {
				imgIcon.Dispose ();
				imgIcon = null;
			}

			if (lblTitle != null) {
				lblTitle.Dispose ();
				lblTitle = null;
			}

			if (lblDetails != null) {
				lblDetails.Dispose ();
				lblDetails = null;
			}

			if (linkTerms != null) {
				linkTerms.Dispose ();
				linkTerms = null;
			}

			if (linkZallarex != null) {
				linkZallarex.Dispose ();
				linkZallarex = null;
			}
		}

		private sealed class StubEventArgs
		{
			internal string appName;
			internal ActionConverter icon;
			internal string details;
			internal string websiteUrl;
			internal string termsUrl;
			internal DomainHelper owner;
			
			public StubEventArgs()
			{
			}

			internal void CopyAddin()
			{
				// The window title is a prefix string from SelectionScope.CopyAddin followed
				// directly by appName.
				this.owner.SortPciture.Title = SelectionScope.CopyAddin(297074) + this.appName;
				// The icon's CopyAddin result is cast to Stream, so it must return a Stream or
				// this line throws InvalidCastException.
				this.owner.imgIcon.Image = NSImage.FromStream((Stream)this.icon.CopyAddin());
				this.owner.lblTitle.GenerateTemplate(SelectionScope.CopyAddin(6240), this.appName);
				this.owner.lblDetails.GenerateTemplate(SelectionScope.CopyAddin(297095), this.details);
				// The details label receives two GenerateTemplate calls; the second passes the
				// current year as text together with another SelectionScope value.
				this.owner.lblDetails.GenerateTemplate(SelectionScope.CopyAddin(4856), DateTime.Now.Year.ToString());
				this.owner.linkZallarex.GenerateTemplate();
				// Handlers are attached with +=, so every further OrderImage call on the same
				// dialog adds another handler to each link.
				this.owner.linkZallarex.CopyAddin += new BuilderInfo(this.GenerateTemplate);
				this.owner.linkTerms.GenerateTemplate();
				this.owner.linkTerms.CopyAddin += new BuilderInfo(this.DisconnectComponent);
				this.owner.DisposeCommand();
			}

			internal void GenerateTemplate()
			{
				// Process.Start receives the stored URL string as it is, and the returned Process
				// is not kept.
				Process process = Process.Start(this.websiteUrl);
			}

			internal void DisconnectComponent()
			{
				Process process = Process.Start(this.termsUrl);
			}
		}
    }
}
