// Stand-in for AppKit's text attributes: NSStringAttributeKey (the keys), NSStringAttributes (a typed view
// of an attribute dictionary), NSParagraphStyle, NSMutableParagraphStyle and NSAttributedStringDocumentAttributes.
using System;
using Foundation;

namespace AppKit
{
	public static partial class NSStringAttributeKey
	{
		public static NSString Font { get; } = new NSString ("NSFont");
		public static NSString ForegroundColor { get; } = new NSString ("NSColor");
		public static NSString BackgroundColor { get; } = new NSString ("NSBackgroundColor");
		public static NSString ParagraphStyle { get; } = new NSString ("NSParagraphStyle");
		public static NSString UnderlineStyle { get; } = new NSString ("NSUnderline");
		public static NSString UnderlineColor { get; } = new NSString ("NSUnderlineColor");
		public static NSString StrikethroughStyle { get; } = new NSString ("NSStrikethrough");
		public static NSString Link { get; } = new NSString ("NSLink");
		public static NSString Cursor { get; } = new NSString ("NSCursor");
		public static NSString ToolTip { get; } = new NSString ("NSToolTip");
		public static NSString KerningAdjustment { get; } = new NSString ("NSKern");
		public static NSString Shadow { get; } = new NSString ("NSShadow");
		public static NSString Attachment { get; } = new NSString ("NSAttachment");
	}

	public partial class NSStringAttributes
	{
		public NSStringAttributes () : this (new NSMutableDictionary ()) { }
		public NSStringAttributes (NSDictionary dictionary) { Dictionary = dictionary as NSMutableDictionary ?? new NSMutableDictionary (dictionary); }

		public NSMutableDictionary Dictionary { get; }

		T Get<T> (NSString key) where T : NSObject => Dictionary.ObjectForKey (key) as T;
		void Set (NSString key, NSObject value) => Dictionary [key] = value;

		public NSFont Font { get => Get<NSFont> (NSStringAttributeKey.Font); set => Set (NSStringAttributeKey.Font, value); }
		public NSColor ForegroundColor { get => Get<NSColor> (NSStringAttributeKey.ForegroundColor); set => Set (NSStringAttributeKey.ForegroundColor, value); }
		public NSColor BackgroundColor { get => Get<NSColor> (NSStringAttributeKey.BackgroundColor); set => Set (NSStringAttributeKey.BackgroundColor, value); }
		public NSColor UnderlineColor { get => Get<NSColor> (NSStringAttributeKey.UnderlineColor); set => Set (NSStringAttributeKey.UnderlineColor, value); }
		public NSParagraphStyle ParagraphStyle { get => Get<NSParagraphStyle> (NSStringAttributeKey.ParagraphStyle); set => Set (NSStringAttributeKey.ParagraphStyle, value); }
		public NSCursor Cursor { get => Get<NSCursor> (NSStringAttributeKey.Cursor); set => Set (NSStringAttributeKey.Cursor, value); }
		public string ToolTip { get => Get<NSString> (NSStringAttributeKey.ToolTip); set => Set (NSStringAttributeKey.ToolTip, value == null ? null : new NSString (value)); }
		public NSObject Link { get => Dictionary.ObjectForKey (NSStringAttributeKey.Link); set => Set (NSStringAttributeKey.Link, value); }
		public int? UnderlineStyle {
			get => Get<NSNumber> (NSStringAttributeKey.UnderlineStyle)?.Int32Value;
			set => Set (NSStringAttributeKey.UnderlineStyle, value.HasValue ? new NSNumber (value.Value) : null);
		}
		public int? StrikethroughStyle {
			get => Get<NSNumber> (NSStringAttributeKey.StrikethroughStyle)?.Int32Value;
			set => Set (NSStringAttributeKey.StrikethroughStyle, value.HasValue ? new NSNumber (value.Value) : null);
		}
		public float? KerningAdjustment {
			get => Get<NSNumber> (NSStringAttributeKey.KerningAdjustment)?.FloatValue;
			set => Set (NSStringAttributeKey.KerningAdjustment, value.HasValue ? new NSNumber (value.Value) : null);
		}

		public static implicit operator NSDictionary (NSStringAttributes attributes) => attributes?.Dictionary;
	}

	[Register ("NSParagraphStyle", true)]
	public partial class NSParagraphStyle : NSObject
	{
		public NSParagraphStyle () { }
		protected internal NSParagraphStyle (IntPtr handle) : base (handle) { }

		public virtual NSTextAlignment Alignment { get; set; } = NSTextAlignment.Natural;
		public virtual NSLineBreakMode LineBreakMode { get; set; }
		public virtual nfloat LineSpacing { get; set; }
	}

	[Register ("NSMutableParagraphStyle", true)]
	public partial class NSMutableParagraphStyle : NSParagraphStyle
	{
		public NSMutableParagraphStyle () { }
		protected internal NSMutableParagraphStyle (IntPtr handle) : base (handle) { }
	}

	public partial class NSAttributedStringDocumentAttributes
	{
		public NSAttributedStringDocumentAttributes () { }
		public NSAttributedStringDocumentAttributes (NSDictionary dictionary) { if (dictionary != null) Dictionary = new NSMutableDictionary (dictionary); }

		public NSMutableDictionary Dictionary { get; } = new NSMutableDictionary ();
		public NSDocumentType DocumentType { get; set; } = NSDocumentType.PlainText;
		public NSStringEncoding? StringEncoding { get; set; }
		public string Title { get; set; }
	}
}
