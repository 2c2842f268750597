using System;
using AppKit;
using Foundation;

namespace merged
{
	/// <summary>
	/// Stand-in written from its callers (DriveScope, StreamScope.icloud2FAChallenge, the
	/// preferences window): the iCloud two-factor challenge, made with its nib (window
	/// AssemblyTable). PublishXmlFile shows it modally and gives the code typed, or null when it was
	/// cancelled; ProcessOutline asks for the trusted device through ServerToken.
	/// </summary>
	[Register ("iCloud2FAChallengeController")]
	public class AssistantManager : PackageOptions, norbera.services.QueueType
	{
		string code;

		public AssistantManager (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public AssistantManager (NSCoder coder) : base (coder)
		{
		}

		public AssistantManager () : base ("iCloud2FAChallenge")
		{
		}

		public bool cancelled { get; private set; }

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			btnContinue.Activated += (sender, e) => { code = txtCode.StringValue; CloseDevice (); };
			btnCancel.Activated += (sender, e) => { cancelled = true; CloseDevice (); };
		}

		/// <summary>
		/// retry: the code given before was refused; the field starts empty either way.
		/// </summary>
		public virtual string PublishXmlFile (bool retry = false)
		{
			code = null;
			cancelled = false;
			InvokeOnMainThread (() => txtCode.StringValue = string.Empty);
			QuoteNode ();
			return cancelled ? null : code;
		}

		public string ProcessOutline (string[] devices)
		{
			var device = new ServerToken ().ProcessOutline (devices);
			cancelled = device == null;
			return device;
		}

		[Outlet]
		NSTextField txtCode { get; set; }

		[Outlet]
		NSButton btnContinue { get; set; }

		[Outlet]
		NSButton btnCancel { get; set; }
	}
}
