/*
 * NSView registered as BackupDetails for nib loading; the handle and coder constructors both call
 * Initialize.
 */
using System;
using Foundation;
using AppKit;

namespace merged
{
	[Register ("BackupDetails")]
	public sealed class StoreProvider : NSView
	{
		public StoreProvider (IntPtr handle) : base(handle)
		{
			Initialize ();
		}
		
		[Export ("initWithCoder:")]
		public StoreProvider (NSCoder coder) : base(coder)
		{
			Initialize ();
		}
		
		/// <summary>
		/// Shared setup point for both construction paths; its body is empty.
		/// </summary>
		private void Initialize(){
            
		}
		
		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
		}
    }
}
