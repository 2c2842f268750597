// Stand-in for AppKit's enums that the parts use.
using System;

namespace AppKit
{
	public enum NSLayoutAttribute : long
	{
		NoAttribute = 0, Left = 1, Right, Top, Bottom, Leading, Trailing, Width, Height, CenterX, CenterY, LastBaseline, Baseline = LastBaseline, FirstBaseline,
	}

	public enum NSLayoutRelation : long { LessThanOrEqual = -1, Equal = 0, GreaterThanOrEqual = 1 }

	public enum NSTextAlignment : ulong { Left = 0, Right = 1, Center = 2, Justified = 3, Natural = 4 }

	[Flags]
	public enum NSDragOperation : ulong { None = 0, Copy = 1, Link = 2, Generic = 4, Private = 8, Move = 16, Delete = 32, All = ulong.MaxValue, AllObsolete = 15 }

	public enum NSCellStateValue : long { Mixed = -1, Off = 0, On = 1 }

	public enum NSControlSize : ulong { Regular = 0, Small = 1, Mini = 2, Large = 3 }

	public enum NSTableViewSelectionHighlightStyle : long { None = -1, Regular = 0, SourceList = 1 }

	[Flags]
	public enum NSFontTraitMask : ulong
	{
		Italic = 1, Bold = 2, Unbold = 4, NonStandardCharacterSet = 8, Narrow = 0x10, Expanded = 0x20, Condensed = 0x40,
		SmallCaps = 0x80, Poster = 0x100, Compressed = 0x200, FixedPitch = 0x400, Unitalic = 0x1000000,
	}

	public enum NSBackgroundStyle : long { Normal = 0, Emphasized = 1, Raised = 2, Lowered = 3, Light = Normal, Dark = Emphasized }

	[Flags]
	public enum NSViewResizingMask : ulong
	{
		NotSizable = 0, MinXMargin = 1, WidthSizable = 2, MaxXMargin = 4, MinYMargin = 8, HeightSizable = 16, MaxYMargin = 32,
	}

	[Flags]
	public enum NSTrackingAreaOptions : ulong
	{
		MouseEnteredAndExited = 1, MouseMoved = 2, CursorUpdate = 4, ActiveWhenFirstResponder = 0x10, ActiveInKeyWindow = 0x20,
		ActiveInActiveApp = 0x40, ActiveAlways = 0x80, AssumeInside = 0x100, InVisibleRect = 0x200, EnabledDuringMouseDrag = 0x400,
	}

	public enum NSLineBreakMode : ulong { ByWordWrapping = 0, CharWrapping, Clipping, TruncatingHead, TruncatingTail, TruncatingMiddle }

	public enum NSImageAlignment : ulong { Center = 0, Top, TopLeft, TopRight, Left, Bottom, BottomLeft, BottomRight, Right }

	public enum NSBezelStyle : ulong
	{
		Rounded = 1, RegularSquare = 2, Disclosure = 5, ShadowlessSquare = 6, Circular = 7, TexturedSquare = 8, HelpButton = 9,
		SmallSquare = 10, TexturedRounded = 11, RoundRect = 12, Recessed = 13, RoundedDisclosure = 14, Inline = 15,
	}

	public enum NSButtonType : ulong { MomentaryLightButton = 0, PushOnPushOff, Toggle, Switch, Radio, MomentaryChange, OnOff, MomentaryPushIn, Accelerator, MultiLevelAccelerator }

	public enum NSWindowTitleVisibility : long { Visible = 0, Hidden = 1 }

	public enum NSEventType : ulong
	{
		LeftMouseDown = 1, LeftMouseUp, RightMouseDown, RightMouseUp, MouseMoved, LeftMouseDragged, RightMouseDragged,
		MouseEntered, MouseExited, KeyDown, KeyUp, FlagsChanged, AppKitDefined, SystemDefined, ApplicationDefined, Periodic,
		CursorUpdate, ScrollWheel = 22, OtherMouseDown = 25, OtherMouseUp, OtherMouseDragged,
	}

	[Flags]
	public enum NSEventModifierMask : ulong
	{
		AlphaShiftKeyMask = 1 << 16, ShiftKeyMask = 1 << 17, ControlKeyMask = 1 << 18, AlternateKeyMask = 1 << 19,
		CommandKeyMask = 1 << 20, NumericPadKeyMask = 1 << 21, HelpKeyMask = 1 << 22, FunctionKeyMask = 1 << 23,
		DeviceIndependentModifierFlagsMask = 0xffff0000,
	}

	public enum NSCompositingOperation : ulong { Clear = 0, Copy, SourceOver, SourceIn, SourceOut, SourceAtop, DestinationOver, DestinationIn, DestinationOut, DestinationAtop, Xor, PlusDarker, Highlight, PlusLighter }

	public enum NSCollectionViewScrollDirection : long { Vertical = 0, Horizontal = 1 }

	public enum NSBorderType : ulong { NoBorder = 0, LineBorder, BezelBorder, GrooveBorder }

	public enum NSDocumentType { Unknown = -1, PlainText, RTF, RTFD, HTML, MacSimpleText, DocFormat, WordML, OfficeOpenXml, WebArchive, OpenDocument }

	[Flags]
	public enum NSWindowStyle : ulong
	{
		Borderless = 0, Titled = 1, Closable = 2, Miniaturizable = 4, Resizable = 8, Utility = 1 << 4, DocModal = 1 << 6,
		NonactivatingPanel = 1 << 7, TexturedBackground = 1 << 8, UnifiedTitleAndToolbar = 1 << 12, Hud = 1 << 13,
		FullScreenWindow = 1 << 14, FullSizeContentView = 1 << 15,
	}

	public enum NSBackingStore : ulong { Retained = 0, Nonretained, Buffered }

	public enum NSAlertButtonReturn : long { First = 1000, Second = 1001, Third = 1002 }

	public enum NSModalResponse : long { OK = 1, Cancel = 0, Stop = -1000, Abort = -1001, Continue = -1002 }

	public enum NSUnderlineStyle : long { None = 0, Single = 1, Thick = 2, Double = 9 }

	public enum NSProgressIndicatorStyle : ulong { Bar = 0, Spinning = 1 }

	public enum NSWindowOrderingMode : long { Below = -1, Out = 0, Above = 1 }

	public enum NSFocusRingType : ulong { Default = 0, None = 1, Exterior = 2 }

	public enum NSTextFieldBezelStyle : ulong { Square = 0, Rounded = 1 }

	public enum NSCellImagePosition : ulong { NoImage = 0, ImageOnly, ImageLeft, ImageRight, ImageBelow, ImageAbove, ImageOverlaps, ImageLeading, ImageTrailing }
}
