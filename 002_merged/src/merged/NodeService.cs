using System;
using System.Linq;
using CoreGraphics;
using Foundation;
using AppKit;

namespace merged
{
	/// <summary>
	/// The registered name must match the class named in the XIB for this window to load.
	/// </summary>
	[Register("SDKContactUsView")]
	public sealed class NodeService : NSWindow
	{
		#region Constructors

		// Called when created from unmanaged code

		public NodeService (IntPtr handle) : base (handle)
		{

		}
		
		// Called when created directly from a XIB file
		[Export("initWithCoder:")]
		public NodeService(NSCoder coder) : base (coder)
		{

		}
		
		#endregion

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

		}
	}
}
