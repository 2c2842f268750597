using System;
using Foundation;
using AppKit;
namespace merged {
	/// <summary>
	/// Registered under this name so nibs can instantiate it. AwakeFromNib only defers to the base.
	/// </summary>
	[Register ("SDKActivationView")]
	public sealed class TreeNodeDictionary : NSWindow {
		public TreeNodeDictionary (IntPtr handle) : base (handle)
		{
		}

		[Export ("initWithCoder:")]
		public TreeNodeDictionary (NSCoder coder) : base (coder)
		{
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
		}
	}
}
