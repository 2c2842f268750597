using System;

using Foundation;
using AppKit;
using ObjCRuntime;

namespace merged
{
	/// <summary>
	/// Registered under the name the interface file uses; it adds no behaviour of its own.
	/// </summary>
	[Register("BackupDetails")]
	public sealed class Pane : NSView
	{
		public Pane (IntPtr handle) : base (handle) { CloseDisk(); }

		[Export("initWithCoder:")]
		public Pane (NSCoder coder) : base (coder) { CloseDisk(); }

		void CloseDisk()
		{
		}
	}
}
