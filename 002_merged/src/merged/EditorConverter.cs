/*
 * A window registered to Objective-C as SDKCreateAccount. ControlAttribute.UnregisterMenu casts
 * its Window to this type, so the create-account window must be one.
 */
using System;
using Foundation;

namespace merged
{
	[Register("SDKCreateAccount")]
	public sealed class EditorConverter : AppKit.NSWindow
	{
		
		#region Constructors

		public EditorConverter(IntPtr handle)
            : base(handle)
        {
            
        }

		// Called when created from unmanaged code
		[Export("initWithCoder:")]
		public EditorConverter(NSCoder coder)
		    : base(coder)
		{
		    
		}

		public override void AwakeFromNib()
		{
		    base.AwakeFromNib();
		}
		#endregion
	}
}
