// Stand-in for AppKit.NSEvent: an input event's type, location, keys and deltas (there is no input device here).
using System;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	[Register ("NSEvent", true)]
	public partial class NSEvent : NSObject
	{
		protected internal NSEvent (IntPtr handle) : base (handle) { }
		NSEvent () { }

		public static CGPoint CurrentMouseLocation { get; set; }

		public virtual NSEventType Type { get; private set; }
		public virtual CGPoint LocationInWindow { get; private set; }
		public virtual NSEventModifierMask ModifierFlags { get; private set; }
		public virtual double Timestamp { get; private set; }
		public virtual NSWindow Window { get; private set; }
		public virtual nint ClickCount { get; private set; }
		public virtual string Characters { get; private set; } = string.Empty;
		public virtual ushort KeyCode { get; private set; }
		public virtual nfloat DeltaX { get; private set; }
		public virtual nfloat DeltaY { get; private set; }
		public virtual nfloat ScrollingDeltaX => DeltaX;
		public virtual nfloat ScrollingDeltaY => DeltaY;

		static double Now => Environment.TickCount64 / 1000.0;
	}
}
