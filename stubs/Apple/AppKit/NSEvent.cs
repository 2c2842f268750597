// Stand-in for AppKit.NSEvent: an input event (there is no input device here: events are made with the
// Create methods, e.g. to send a click to a window).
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
		public static NSEventModifierMask CurrentModifierFlags { get; set; }
		public static nuint CurrentPressedMouseButtons => 0;
		public static double DoubleClickInterval => 0.5;

		public virtual NSEventType Type { get; private set; }
		public virtual CGPoint LocationInWindow { get; private set; }
		public virtual NSEventModifierMask ModifierFlags { get; private set; }
		public virtual double Timestamp { get; private set; }
		public virtual NSWindow Window { get; private set; }
		public virtual nint WindowNumber => 0;
		public virtual nint ClickCount { get; private set; }
		public virtual nint ButtonNumber { get; private set; }
		public virtual string Characters { get; private set; } = string.Empty;
		public virtual string CharactersIgnoringModifiers { get; private set; } = string.Empty;
		public virtual ushort KeyCode { get; private set; }
		public virtual bool IsARepeat { get; private set; }
		public virtual nfloat DeltaX { get; private set; }
		public virtual nfloat DeltaY { get; private set; }
		public virtual nfloat ScrollingDeltaX => DeltaX;
		public virtual nfloat ScrollingDeltaY => DeltaY;
		public virtual bool HasPreciseScrollingDeltas => false;
		public virtual NSTrackingArea TrackingArea { get; private set; }

		static double Now => Environment.TickCount64 / 1000.0;

		public static NSEvent MouseEvent (NSEventType type, CGPoint location, NSEventModifierMask flags, double time, nint wNum, NSObject context, nint eNum, nint cNum, float pressure)
			=> new NSEvent { Type = type, LocationInWindow = location, ModifierFlags = flags, Timestamp = time == 0 ? Now : time, ClickCount = cNum };

		public static NSEvent KeyEvent (NSEventType type, CGPoint location, NSEventModifierMask flags, double time, nint wNum, NSObject context, string keys, string ukeys, bool isARepeat, ushort code)
			=> new NSEvent { Type = type, LocationInWindow = location, ModifierFlags = flags, Timestamp = time == 0 ? Now : time, Characters = keys ?? string.Empty, CharactersIgnoringModifiers = ukeys ?? keys ?? string.Empty, IsARepeat = isARepeat, KeyCode = code };

		/// <summary>A click at a point of a window (clickCount 2 for a double click).</summary>
		public static NSEvent CreateClick (NSWindow window, CGPoint locationInWindow, nint clickCount = 1, NSEventModifierMask flags = 0)
			=> new NSEvent { Type = NSEventType.LeftMouseDown, Window = window, LocationInWindow = locationInWindow, ClickCount = clickCount, ModifierFlags = flags, Timestamp = Now };

		public static NSEvent CreateScroll (NSWindow window, CGPoint locationInWindow, nfloat deltaX, nfloat deltaY)
			=> new NSEvent { Type = NSEventType.ScrollWheel, Window = window, LocationInWindow = locationInWindow, DeltaX = deltaX, DeltaY = deltaY, Timestamp = Now };

		public static NSObject AddLocalMonitorForEventsMatchingMask (NSEventMask mask, Func<NSEvent, NSEvent> handler) => new NSObjectBox (handler);
		public static void RemoveMonitor (NSObject eventMonitor) { }
	}

	[Flags]
	public enum NSEventMask : ulong
	{
		LeftMouseDown = 1 << 1, LeftMouseUp = 1 << 2, RightMouseDown = 1 << 3, RightMouseUp = 1 << 4, MouseMoved = 1 << 5,
		KeyDown = 1 << 10, KeyUp = 1 << 11, FlagsChanged = 1 << 12, ScrollWheel = 1 << 22, AnyEvent = ulong.MaxValue,
	}
}
