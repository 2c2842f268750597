using System;

using Foundation;
using AppKit;

namespace merged
{
	/// <summary>
	/// Registered under the XIB name. Both constructors let AppKit build this view from native code
	/// or a nib.
	/// </summary>
	[Register ("OverviewTab")]
	public sealed class ContextTable : NSView
	{
		#region Constructors

		// Called when created from unmanaged code
		public ContextTable (IntPtr handle) : base (handle)
			=> Initialize();
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public ContextTable (NSCoder coder) : base (coder)
			=> Initialize();

		void Initialize()
		{
		}
        #endregion
	}
}
