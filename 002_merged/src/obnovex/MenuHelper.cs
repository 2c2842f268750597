using System;
using System.IO.Compression;
using AppKit;
using Foundation;
using System.Net.Http;
using System.Net.Http.Headers;
using ObjCRuntime;

namespace obnovex {
	/// <summary>
	/// The Register name must match the class set in the interface file. No behavior is added
	/// beyond NSWindow.
	/// </summary>
	[Register ("iCloudMFACode")]
	public sealed class MenuHelper : NSWindow 
    {  
        #region Constructors

        public MenuHelper (IntPtr handle) : base (handle)
		{
			
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public MenuHelper (NSCoder coder) : base (coder)
		{

		}
        #endregion

        public override void AwakeFromNib ()
        {
            base.AwakeFromNib ();
        }
    }
}
