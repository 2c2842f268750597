// Stand-in for AppKit.NSText, NSTextView, NSTextStorage, NSTextContainer and NSLayoutManager: a text view
// keeps its text (with attributes) in its text storage; typed text asks ShouldChangeTextInRanges and raises
// TextDidChange; a link click goes to ClickedOnLink. Layout sizes are estimated from the font size.
using System;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public delegate bool NSTextViewSelectionShouldChange (NSTextView textView, NSValue [] affectedRanges, string [] replacementStrings);

	[Register ("NSText", true)]
	public partial class NSText : NSView
	{
		public NSText () { }
		public NSText (NSCoder coder) : base (coder) { }
		protected NSText (NSObjectFlag t) : base (t) { }
		protected internal NSText (IntPtr handle) : base (handle) { }
		public NSText (CGRect frameRect) : base (frameRect) { }

		internal NSTextStorage storage = new NSTextStorage ();

		public virtual string Value { get => storage.Value; set => storage.SetString (new NSAttributedString (value ?? string.Empty, Font, TextColor)); }
		public virtual NSFont Font { get; set; } = NSFont.SystemFontOfSize (NSFont.SystemFontSize);
		public virtual NSColor TextColor { get; set; }
		public virtual NSColor BackgroundColor { get; set; }
		public virtual bool DrawsBackground { get; set; } = true;
		public virtual bool Editable { get; set; } = true;
		public virtual bool Selectable { get; set; } = true;
		public virtual bool VerticallyResizable { get; set; } = true;
		public virtual bool HorizontallyResizable { get; set; }
		public virtual CGSize MinSize { get; set; }
		public virtual CGSize MaxSize { get; set; }
		public virtual NSTextAlignment Alignment { get; set; }
		public virtual NSRange SelectedRange { get; set; }
		public NSObject WeakDelegate { get; set; }

		public event EventHandler TextDidChange;

		public static readonly NSString TextDidChangeNotification = new NSString ("NSTextDidChangeNotification");

		internal void RaiseDidChange ()
		{
			var n = new NSNotification (TextDidChangeNotification, this);
			TextDidChange?.Invoke (this, new NSNotificationEventArgs (n));
			StandIn.Tell (WeakDelegate, "textDidChange:", n);
			NSNotificationCenter.DefaultCenter.PostNotification (n);
		}

		public virtual void SelectAll (NSObject sender) => SelectedRange = new NSRange (0, storage.Length);
		public virtual void SizeToFit () { }
		public virtual void Replace (NSRange range, string aString) { storage.Replace (range, aString); RaiseDidChange (); }
		public override bool AcceptsFirstResponder () => Editable || Selectable;
	}

	[Register ("NSTextView", true)]
	public partial class NSTextView : NSText
	{
		public NSTextView () { Init (); }
		public NSTextView (NSCoder coder) : base (coder) { Init (); }
		protected NSTextView (NSObjectFlag t) : base (t) { Init (); }
		protected internal NSTextView (IntPtr handle) : base (handle) { Init (); }
		public NSTextView (CGRect frameRect) : base (frameRect) { Init (); }
		public NSTextView (CGRect frameRect, NSTextContainer container) : base (frameRect) { Init (); TextContainer = container; }

		void Init ()
		{
			TextContainer = new NSTextContainer (new CGSize (Frame.Width, nfloat.MaxValue));
		}

		NSTextContainer container;
		public virtual NSTextContainer TextContainer {
			get => container;
			set {
				container = value;
				if (value != null) {
					value.TextView = this;
					value.LayoutManager = value.LayoutManager ?? new NSLayoutManager ();
					value.LayoutManager.textView = this;
				}
			}
		}

		public virtual NSTextStorage TextStorage => storage;
		public virtual NSLayoutManager LayoutManager => container?.LayoutManager;
		public virtual NSDictionary LinkTextAttributes { get; set; }
		public virtual new NSTextViewDelegate Delegate { get => WeakDelegate as NSTextViewDelegate; set => WeakDelegate = value; }

		public NSTextViewSelectionShouldChange ShouldChangeTextInRanges { get; set; }

		/// <summary>Typed text: when allowed (ShouldChangeTextInRanges), replaces the range and raises TextDidChange.</summary>
		public virtual void InsertText (NSObject insertString, NSRange replacementRange)
		{
			var text = (insertString as NSAttributedString)?.Value ?? insertString?.ToString () ?? string.Empty;
			if (ShouldChangeTextInRanges != null && !ShouldChangeTextInRanges (this, new [] { NSValue.FromRange (replacementRange) }, new [] { text }))
				return;
			storage.Replace (replacementRange, text);
			SelectedRange = new NSRange (replacementRange.Location + text.Length, 0);
			RaiseDidChange ();
		}

		public virtual void InsertText (NSObject insertString) => InsertText (insertString, SelectedRange);

		[Export ("clickedOnLink:atIndex:")]
		public virtual void ClickedOnLink (NSObject link, nuint charIndex)
		{
			if (!StandIn.Ask (WeakDelegate, "textView:clickedOnLink:atIndex:", false, this, link, charIndex) && link != null)
				StandIn.Show ("link", link.ToString ());
		}
	}

	[Register ("NSTextViewDelegate", true)]
	[Model]
	public partial class NSTextViewDelegate : NSObject
	{
		public NSTextViewDelegate () { }
		protected internal NSTextViewDelegate (IntPtr handle) : base (handle) { }

		[Export ("textView:clickedOnLink:atIndex:")]
		public virtual bool LinkClicked (NSTextView textView, NSObject link, nuint charIndex) => false;
		[Export ("textDidChange:")]
		public virtual void TextDidChange (NSNotification notification) { }
	}

	[Register ("NSTextStorage", true)]
	public partial class NSTextStorage : NSMutableAttributedString
	{
		public NSTextStorage () { }
		protected internal NSTextStorage (IntPtr handle) : base (handle) { }
		public NSTextStorage (string str) : base (str) { }
	}

	[Register ("NSTextContainer", true)]
	public partial class NSTextContainer : NSObject
	{
		public NSTextContainer () { }
		protected internal NSTextContainer (IntPtr handle) : base (handle) { }
		public NSTextContainer (CGSize size) { ContainerSize = size; }

		public virtual CGSize ContainerSize { get; set; }
		public virtual CGSize Size { get => ContainerSize; set => ContainerSize = value; }
		public virtual bool WidthTracksTextView { get; set; } = true;
		public virtual NSLineBreakMode LineBreakMode { get; set; }
		public virtual nuint MaximumNumberOfLines { get; set; }
		public virtual NSLayoutManager LayoutManager { get; set; }
		public virtual NSTextView TextView { get; set; }
	}

	[Register ("NSLayoutManager", true)]
	public partial class NSLayoutManager : NSObject
	{
		internal NSTextView textView;

		public NSLayoutManager () { }
		protected internal NSLayoutManager (IntPtr handle) : base (handle) { }

		NSAttributedString Text => textView?.TextStorage ?? new NSAttributedString ();

		public virtual void EnsureLayoutForTextContainer (NSTextContainer container) { }

		/// <summary>One glyph per character here.</summary>
		public virtual NSRange GlyphRangeForCharacterRange (NSRange charRange, out NSRange actualCharRange)
		{
			actualCharRange = charRange;
			return charRange;
		}

		public virtual NSRange GetGlyphRange (NSRange charRange, out NSRange actualCharRange) => GlyphRangeForCharacterRange (charRange, out actualCharRange);

		/// <summary>Estimated: lines of the container's width at about half the font size per character.</summary>
		public virtual CGRect BoundingRectForGlyphRange (NSRange glyphRange, NSTextContainer container)
		{
			var text = Text;
			if (glyphRange.Length <= 0 || text.Length == 0)
				return CGRect.Empty;
			var start = (int) Math.Min (glyphRange.Location, text.Length);
			var length = (int) Math.Min (glyphRange.Length, text.Length - start);
			var part = text.Substring (start, length);
			var size = part.Size;
			var width = container?.ContainerSize.Width ?? 0;
			var lines = width > 0 && width < float.MaxValue ? Math.Max (1, Math.Ceiling (size.Width / width)) : 1;
			if (container != null && container.MaximumNumberOfLines > 0)
				lines = Math.Min (lines, container.MaximumNumberOfLines);
			var lineHeight = size.Height / Math.Max (1, part.Value.Count (c => c == '\n') + 1);
			return new CGRect (0, 0, lines > 1 ? width : size.Width, Math.Max (size.Height, lineHeight * lines));
		}

		public virtual CGRect GetUsedRectForTextContainer (NSTextContainer container) => BoundingRectForGlyphRange (new NSRange (0, Text.Length), container);
	}
}
