// Stand-in for Foundation.NSAttributedString and NSMutableAttributedString: text with attributes per
// character. Sizes are estimated from the font size (there is no text renderer here).
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;

namespace Foundation
{
	[Register ("NSAttributedString", true)]
	public partial class NSAttributedString : NSObject
	{
		internal string text = string.Empty;
		internal List<NSDictionary> attrs = new List<NSDictionary> ();

		public NSAttributedString () { }
		protected NSAttributedString (NSObjectFlag t) : base (t) { }
		protected internal NSAttributedString (IntPtr handle) : base (handle) { }
		public NSAttributedString (string str) : this (str, (NSDictionary) null) { }
		public NSAttributedString (string str, NSDictionary attributes) { Init (str, attributes); }
		public NSAttributedString (string str, NSStringAttributes attributes) : this (str, attributes?.Dictionary) { }
		public NSAttributedString (NSAttributedString other) { text = other.text; attrs = other.attrs.ToList (); }

		/// <summary>Reads an HTML document (its markup dropped) into text; baseUrl resolves nothing here.</summary>
		public NSAttributedString (NSData data, NSUrl baseUrl, out NSDictionary resultDocumentAttributes)
			: this (data, new NSAttributedStringDocumentAttributes { DocumentType = NSDocumentType.HTML, StringEncoding = GuessEncoding (data) }, out resultDocumentAttributes) { }

		static NSStringEncoding GuessEncoding (NSData data)
		{
			var b = data.bytes;
			if (b.Length >= 2 && ((b [0] == 0xFF && b [1] == 0xFE) || (b [0] != 0 && b [1] == 0)))
				return NSStringEncoding.Unicode;
			if (b.Length >= 2 && ((b [0] == 0xFE && b [1] == 0xFF) || (b [0] == 0 && b [1] != 0)))
				return NSStringEncoding.UTF16BigEndian;
			return NSStringEncoding.UTF8;
		}

		/// <summary>Reads a document (plain text, or HTML whose markup is dropped) into text.</summary>
		public NSAttributedString (NSData data, NSAttributedStringDocumentAttributes options, out NSDictionary resultDocumentAttributes)
		{
			var str = data.ToString (options?.StringEncoding ?? NSStringEncoding.UTF8).TrimStart ('\uFEFF');
			if (options?.DocumentType == NSDocumentType.HTML) {
				str = System.Text.RegularExpressions.Regex.Replace (str, @"<(head|style|script)[^>]*>.*?</\1>", "", System.Text.RegularExpressions.RegexOptions.Singleline | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				str = System.Text.RegularExpressions.Regex.Replace (str, @"<br\s*/?>|</p>|</div>", "\n", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				str = System.Net.WebUtility.HtmlDecode (System.Text.RegularExpressions.Regex.Replace (str, "<[^>]+>", ""));
			}
			Init (str, null);
			resultDocumentAttributes = options?.Dictionary ?? new NSDictionary ();
		}

		public NSAttributedString (string str, NSFont font = null, NSColor foregroundColor = null, NSColor backgroundColor = null,
			NSColor underlineColor = null, NSUnderlineStyle underlineStyle = NSUnderlineStyle.None, NSParagraphStyle paragraphStyle = null,
			NSUrl link = null, NSCursor cursor = null, string toolTip = null)
		{
			var a = new NSStringAttributes { Font = font, ForegroundColor = foregroundColor, BackgroundColor = backgroundColor,
				UnderlineColor = underlineColor, ParagraphStyle = paragraphStyle, Link = link, Cursor = cursor, ToolTip = toolTip };
			if (underlineStyle != NSUnderlineStyle.None)
				a.UnderlineStyle = (int) underlineStyle;
			Init (str, a.Dictionary);
		}

		void Init (string str, NSDictionary attributes)
		{
			text = str ?? throw new ArgumentNullException (nameof (str));
			var shared = attributes == null ? new NSDictionary () : new NSDictionary (attributes);
			attrs = Enumerable.Repeat (shared, text.Length).ToList ();
		}

		public string Value => text;
		public nint Length => text.Length;
		public override string Description => text;

		public NSDictionary GetAttributes (nint location, out NSRange effectiveRange)
		{
			if (location < 0 || location >= text.Length) {
				effectiveRange = new NSRange (location, 0);
				return new NSDictionary ();
			}
			var d = attrs [(int) location];
			int start = (int) location, end = (int) location;
			while (start > 0 && ReferenceEquals (attrs [start - 1], d))
				start--;
			while (end + 1 < attrs.Count && ReferenceEquals (attrs [end + 1], d))
				end++;
			effectiveRange = new NSRange (start, end - start + 1);
			return d;
		}

		public NSAttributedString Substring (nint start, nint len)
			=> new NSAttributedString { text = text.Substring ((int) start, (int) len), attrs = attrs.GetRange ((int) start, (int) len) };

		public void EnumerateAttribute (NSString attributeName, NSRange inRange, NSAttributedStringEnumeration options, NSAttributedStringCallback callback)
		{
			var stop = false;
			for (var i = inRange.Location; i < inRange.Location + inRange.Length && !stop;) {
				var start = i;
				var value = attrs [(int) i].ObjectForKey (attributeName);
				while (i < inRange.Location + inRange.Length && Equals (attrs [(int) i].ObjectForKey (attributeName), value))
					i++;
				callback (value, new NSRange (start, i - start), ref stop);
			}
		}

		/// <summary>Estimated size: about half the font size per character, 1.2 font sizes per line.</summary>
		public CGSize Size {
			get {
				var size = (double) (attrs.Select (d => (d.ObjectForKey (NSStringAttributeKey.Font) as NSFont)?.PointSize ?? 0).DefaultIfEmpty (0).Max ());
				if (size <= 0)
					size = NSFont.SystemFontSize;
				var lines = text.Split ('\n');
				return new CGSize (lines.Max (l => l.Length) * size * 0.5, lines.Length * size * 1.2);
			}
		}

		public CGRect BoundingRectWithSize (CGSize size, NSStringDrawingOptions options)
		{
			var s = Size;
			if (size.Width > 0 && s.Width > size.Width) {
				var lines = Math.Ceiling (s.Width / size.Width);
				s = new CGSize (size.Width, s.Height * lines);
			}
			return new CGRect (CGPoint.Empty, s);
		}

		public void DrawString (CGPoint point) { }
		public void DrawString (CGRect rect) { }
		public void DrawString (CGRect rect, NSStringDrawingOptions options) { }

		public override bool IsEqual (NSObject anObject) => anObject is NSAttributedString a && a.text == text;
		public override int GetHashCode () => text.GetHashCode ();
	}

	[Register ("NSMutableAttributedString", true)]
	public partial class NSMutableAttributedString : NSAttributedString
	{
		public NSMutableAttributedString () { }
		protected internal NSMutableAttributedString (IntPtr handle) : base (handle) { }
		public NSMutableAttributedString (string str) : base (str) { }
		public NSMutableAttributedString (string str, NSDictionary attributes) : base (str, attributes) { }
		public NSMutableAttributedString (string str, NSStringAttributes attributes) : base (str, attributes) { }
		public NSMutableAttributedString (NSAttributedString other) : base (other) { }

		void Change (NSRange range, Func<NSDictionary, NSDictionary> change)
		{
			var done = new Dictionary<NSDictionary, NSDictionary> ();
			for (var i = range.Location; i < range.Location + range.Length && i < attrs.Count; i++) {
				var old = attrs [(int) i];
				if (!done.TryGetValue (old, out var now))
					done [old] = now = change (old);
				attrs [(int) i] = now;
			}
		}

		public void AddAttribute (NSString attributeName, NSObject value, NSRange range)
			=> Change (range, d => { var m = new NSMutableDictionary (d); m [attributeName] = value; return m; });

		public void AddAttributes (NSDictionary attributes, NSRange range)
			=> Change (range, d => { var m = new NSMutableDictionary (d); foreach (var kv in attributes) m [kv.Key] = kv.Value; return m; });

		public void AddAttributes (NSStringAttributes attributes, NSRange range) => AddAttributes (attributes.Dictionary, range);

		public void RemoveAttribute (string name, NSRange range)
			=> Change (range, d => { var m = new NSMutableDictionary (d); m.Remove (new NSString (name)); return m; });

		public void SetAttributes (NSDictionary attributes, NSRange range) => Change (range, d => new NSDictionary (attributes));

		public void SetAttributes (NSStringAttributes attributes, NSRange range) => SetAttributes (attributes.Dictionary, range);

		public void Append (NSAttributedString attrString)
		{
			text += attrString.text;
			attrs.AddRange (attrString.attrs);
		}

		public void Append (NSAttributedString first, params object [] rest)
		{
			Append (first);
			foreach (var o in rest)
				Append (o as NSAttributedString ?? new NSAttributedString (o?.ToString () ?? string.Empty));
		}

		public void Insert (NSAttributedString attrString, nint location)
		{
			text = text.Insert ((int) location, attrString.text);
			attrs.InsertRange ((int) location, attrString.attrs);
		}

		public void Replace (NSRange range, string newValue)
		{
			var d = range.Location < attrs.Count ? attrs [(int) range.Location] : new NSDictionary ();
			text = text.Remove ((int) range.Location, (int) range.Length).Insert ((int) range.Location, newValue);
			attrs.RemoveRange ((int) range.Location, (int) range.Length);
			attrs.InsertRange ((int) range.Location, Enumerable.Repeat (d, newValue.Length));
		}

		public void Replace (NSRange range, NSAttributedString value)
		{
			DeleteRange (range);
			Insert (value, range.Location);
		}

		public void DeleteRange (NSRange range)
		{
			text = text.Remove ((int) range.Location, (int) range.Length);
			attrs.RemoveRange ((int) range.Location, (int) range.Length);
		}

		public void SetString (NSAttributedString str) { text = str.text; attrs = str.attrs.ToList (); }

		public void ApplyFontTraits (NSFontTraitMask traitMask, NSRange range)
			=> Change (range, d => {
				var m = new NSMutableDictionary (d);
				var font = d.ObjectForKey (NSStringAttributeKey.Font) as NSFont ?? NSFont.SystemFontOfSize (NSFont.SystemFontSize);
				m [NSStringAttributeKey.Font] = font.WithTraits (traitMask);
				return m;
			});
	}
}
