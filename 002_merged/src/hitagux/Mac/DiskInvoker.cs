using System;
using System.Net.Http;
using Foundation;
using AppKit;

namespace hitagux.Mac
{
	/// <summary>
	/// Represents the view that is shown while the application is loading.
	/// </summary>
	[Register ("LoadingScreen")]
	public sealed class DiskInvoker : NSView
	{	
		public DiskInvoker (IntPtr handle)
			: base (handle)
		{
			Initialize ();
		}
		
		/// <summary>
		/// Used when the view is unarchived from an interface file; the base class does the setup.
		/// </summary>
		[Export ("initWithCoder:")]
		public DiskInvoker (NSCoder coder)
			: base (coder)
		{
			Initialize ();
		}
		
		void Initialize ()
		{

		}
	}
}
