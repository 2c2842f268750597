using System;

using Foundation;
using AppKit;

namespace merged
{
	/// <summary>
	/// Exported as SDKContactUsView so the nib can instantiate this window class by that name.
	/// </summary>
	[Register ("SDKContactUsView")]
	public sealed class PaneProvider : NSWindow 
	{
		#region Constructors

		// Called when created from unmanaged code
		public PaneProvider (IntPtr handle) : base (handle)
		{
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public PaneProvider (NSCoder coder) : base (coder)
		{
		}
		
		#endregion

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
		}
	}
}
