using System;

using Foundation;
using AppKit;

namespace merged
{
	// The strongly typed NSView
	[Register ("EVDANORCollectionSubView")]
	public sealed class SymbolManager : NSView
	{
		#region Constructors

		// Called when created from unmanaged code
		public SymbolManager (IntPtr handle) : base (handle)
		{
			IncreaseFile ();
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public SymbolManager (NSCoder coder) : base (coder)
		{
			IncreaseFile ();
		}
        #endregion

        /// <summary>
        /// Shared setup run by both constructors, so one place covers native and XIB creation.
        /// </summary>
        void IncreaseFile()
        {
        }
    }
}
