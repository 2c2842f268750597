/*
 * Declares the NSView subclass registered as BackupDetails. Both constructors run Initialize,
 * which is empty, and AwakeFromNib only calls the base. ClipsToBounds is exported to Objective-C
 * as clipsToBounds and always returns true.
 */
using System;
using Foundation;
using AppKit;
using CoreGraphics;
using System.Linq;

namespace iBrowser.Mac
{
	[Register ("BackupDetails")]
	public sealed class TreeNodeType : NSView {
		#region Constructors
		// Called when created from unmanaged code
		public TreeNodeType (IntPtr handle) : base(handle) {
			Initialize ();
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public TreeNodeType (NSCoder coder) : base(coder) {
			Initialize ();
		}
		#endregion

		#region Private Methods
		private void Initialize ()
		{
		}
		#endregion

		#region Override Methods
		
		public override void AwakeFromNib()
		{
			base.AwakeFromNib ();
		}
		#endregion

		#region Properties

		[Export("clipsToBounds")]
		public bool ClipsToBounds => true;

		#endregion
	}
}
