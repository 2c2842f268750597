// Stand-in for AppKit.NSEvent: what 003_EVDANOR's native collection view reads of a click.
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public partial class NSEvent : NSObject
	{
		public virtual CGPoint LocationInWindow { get; private set; }
		public virtual nint ClickCount { get; private set; }
	}
}
