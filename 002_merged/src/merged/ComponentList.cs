/*
 * Defines four AppKit view classes for showing a heading plus a body of HTML-styled text with
 * clickable links. ComponentList is a view controller that keeps the title and body in fields and
 * pushes them into its outlets whenever the nib has loaded, resizing the body view's height
 * constraint to fit the laid-out text. DockingPaneLayout is a read-only text view that parses HTML
 * into attributed text, recolours its links and raises an event carrying the clicked URL.
 * EmulatorInvoker is a scroll view that hands wheel events up the responder chain, and PathType is
 * a window with no behaviour of its own.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;

namespace merged
{
	/// <summary>
	/// The Register name exposes the class to the Objective-C runtime under that name, so a nib can
	/// create it even though the C# name differs.
	/// </summary>
	[Register ("RHSTextViewController")]
	public sealed class ComponentList : NSViewController, NodeHelper
	{
		string headingText;
		string bodyText;
		Action linkCallback;
		NSTextField headingField;
		ActivityProvider linkyClick;
		NSLayoutConstraint linkyClickHeightConstraint;

		public ComponentList (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public ComponentList (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		/// <summary>
		/// Loads its view from the nib named by the resource string, found in the main bundle.
		/// </summary>
		public ComponentList () : base (MemoryDesigner.PublishResource (145454), NSBundle.MainBundle)
		{
			Initialize ();
		}

		void Initialize ()
		{
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
			// The subscription is made here and not in a constructor because the outlet is only
			// connected once the nib has loaded.
			LinkyClick.managerAvailable += OnLinkClicked;
			Console.WriteLine (MemoryDesigner.PublishResource (145425));
			RefreshContent ();
		}

		public void UncheckEditor (string title, string text)
		{
			UncheckEditor (title, text, null);
		}

		/// <summary>
		/// The text must not be null, because Replace is called on it. Both strings are stored
		/// before the refresh, so a call made before the nib loads is not lost: AwakeFromNib
		/// applies the stored values later.
		/// </summary>
		public void UncheckEditor (string title, string text, Action onLinkClicked)
		{
			headingText = title;
			bodyText = ActivityProvider.UpdateFunction (false, true, true, MemoryDesigner.PublishResource (774)) + text.Replace (MemoryDesigner.PublishResource (28082), MemoryDesigner.PublishResource (118054));
			// Runs the refresh on the main thread so the AppKit views are only touched there,
			// which lets callers on any thread use this method.
			InvokeOnMainThread (RefreshOnMainThread);
			linkCallback = onLinkClicked;
		}

		void RefreshContent ()
		{
			// Each part is applied only when both its stored text and its outlet exist, so the
			// method is harmless before the outlets are connected or before any text is set.
			if (headingText != null) {
				if (HeadingField != null) {
					HeadingField.StringValue = headingText;
				}
			}
			if (bodyText != null) {
				if (LinkyClick != null) {
					LinkyClick.UncheckEditor (bodyText, true, NSFont.SystemFontOfSize (14));
					// Forces layout first so that the used rectangle measured next reflects the
					// new text and not the previous content.
					LinkyClick.LayoutManager.EnsureLayoutForTextContainer (LinkyClick.TextContainer);
					// Sets the constraint to the height the text really uses, so the body view
					// grows or shrinks to fit. This outlet is not null-checked, so it must be
					// connected whenever the body outlet is.
					LinkyClickHeightConstraint.Constant = LinkyClick.LayoutManager.GetUsedRectForTextContainer (LinkyClick.TextContainer).Height;
				}
			}
		}

		void OnLinkClicked (string url)
		{
			EditorOptions.ThreadHandler.DisposeOutline (new ContextEventArgs (InvokeLinkCallback));
		}

		public BackupSimpleTool.RHSTextView TestBuilder {
			get {
				// Throws an invalid cast if the loaded view is not of that type.
				return (BackupSimpleTool.RHSTextView)base.View;
			}
		}

		[Outlet]
		NSTextField HeadingField {
			get {
				return headingField;
			}
			set {
				headingField = value;
			}
		}

		[Outlet]
		ActivityProvider LinkyClick {
			get {
				return linkyClick;
			}
			set {
				linkyClick = value;
			}
		}

		[Outlet]
		NSLayoutConstraint LinkyClickHeightConstraint {
			get {
				return linkyClickHeightConstraint;
			}
			set {
				linkyClickHeightConstraint = value;
			}
		}

		/// <summary>
		/// Disposes each connected outlet and clears its reference, so a second call finds them
		/// null and does nothing.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (HeadingField != null) {
				HeadingField.Dispose ();
				HeadingField = null;
			}
			if (LinkyClickHeightConstraint != null) {
				LinkyClickHeightConstraint.Dispose ();
				LinkyClickHeightConstraint = null;
			}
			if (LinkyClick != null) {
				LinkyClick.Dispose ();
				LinkyClick = null;
			}
		}

		void RefreshOnMainThread ()
		{
			RefreshContent ();
		}

		void InvokeLinkCallback ()
		{
			linkCallback?.Invoke ();
		}
	}

	[Register ("NoScrollView")]
	public sealed class EmulatorInvoker : NSScrollView
	{
		public EmulatorInvoker (IntPtr handle) : base (handle)
		{
			Initialize ();
		}

		[Export ("initWithCoder:")]
		public EmulatorInvoker (NSCoder coder) : base (coder)
		{
			Initialize ();
		}

		public EmulatorInvoker ()
		{
			Initialize ();
		}

		void Initialize ()
		{

		}

		/// <summary>
		/// Does not call the base method, so this view never scrolls itself by wheel; the event
		/// goes to the next responder, for example an enclosing scroll view.
		/// </summary>
		public override void ScrollWheel (NSEvent theEvent)
		{
			NextResponder.ScrollWheel (theEvent);
		}
	}

	[Register ("HyperlinkTextField")]
	public sealed class DockingPaneLayout : NSTextView
	{
		/// <summary>
		/// The colour applied to every link. FromRgb takes 0 to 255, so its components read back as
		/// fractions: 37/255 ≈ 0.145, 139/255 ≈ 0.545, blue 1.0, alpha 1.0.
		/// </summary>
		public static NSColor urlInitialized = NSColor.FromRgb (37, 139, 255);

		public event Action<string> userDataHandle;

		/// <summary>
		/// Only Left, Right and Center have entries, so AddDomain throws a KeyNotFoundException for
		/// any other alignment.
		/// </summary>
		Dictionary<NSTextAlignment, string> alignmentNames;

		public DockingPaneLayout (IntPtr handle) : base (handle)
		{
			// The empty handler keeps the event non-null, so GetInvocationList works even before
			// anyone subscribes.
			userDataHandle += delegate {
			};
			alignmentNames = new Dictionary<NSTextAlignment, string>{
				{ NSTextAlignment.Left, MemoryDesigner.PublishResource (116420) },
				{ NSTextAlignment.Right, MemoryDesigner.PublishResource (145716) },
				{ NSTextAlignment.Center, MemoryDesigner.PublishResource (116429) }
			};
			Setup ();
		}

		[Export ("initWithCoder:")]
		public DockingPaneLayout (NSCoder coder) : base (coder)
		{
			userDataHandle += delegate {
			};
			alignmentNames = new Dictionary<NSTextAlignment, string>{
				{ NSTextAlignment.Left, MemoryDesigner.PublishResource (116420) },
				{ NSTextAlignment.Right, MemoryDesigner.PublishResource (145716) },
				{ NSTextAlignment.Center, MemoryDesigner.PublishResource (116429) }
			};
			Setup ();
		}

		public DockingPaneLayout ()
		{
			userDataHandle += delegate {
			};
			alignmentNames = new Dictionary<NSTextAlignment, string>{
				{ NSTextAlignment.Left, MemoryDesigner.PublishResource (116420) },
				{ NSTextAlignment.Right, MemoryDesigner.PublishResource (145716) },
				{ NSTextAlignment.Center, MemoryDesigner.PublishResource (116429) }
			};
			Setup ();
		}

		void Setup ()
		{
			Editable = false;
			DrawsBackground = false;
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
		}

		/// <summary>
		/// Unsubscribes every handler, the initial empty one included, which leaves the event null.
		/// </summary>
		public void DeleteBitmap ()
		{
			foreach (var handler in userDataHandle.GetInvocationList()) {
				userDataHandle -= (Action<string>)handler;
			}
		}

		public void AddDomain (string html, int? fontSize = null, bool bold = false, NSTextAlignment alignment = NSTextAlignment.Left)
		{
			bool wrapped = false;
			// Only HTML without the marker string is wrapped with the generated style prefix;
			// otherwise it is parsed as given, and the font, size, bold and alignment arguments
			// have no effect.
			if (!html.Contains (MemoryDesigner.PublishResource (145477))) {
				wrapped = true;
				string weightStyle = bold ? MemoryDesigner.PublishResource (145499) : MemoryDesigner.PublishResource (145492);
				string alignStyle = MemoryDesigner.PublishResource (145506) + alignmentNames [alignment] + MemoryDesigner.PublishResource (61158);
				html = MemoryDesigner.PublishResource (145529) + weightStyle + MemoryDesigner.PublishResource (145602)+ alignStyle + MemoryDesigner.PublishResource (145609) + string.Format (MemoryDesigner.PublishResource (145616), new object [] { urlInitialized.RedComponent, urlInitialized.GreenComponent, urlInitialized.BlueComponent, urlInitialized.AlphaComponent }) + MemoryDesigner.PublishResource (145699) + html;
			}
			var attributed = new NSMutableAttributedString (new NSAttributedString (NSData.FromString (html), new NSAttributedStringDocumentAttributes () { DocumentType = NSDocumentType.HTML, StringEncoding = NSStringEncoding.UTF8 }, out var documentAttributes));
			if (wrapped) {
				// A null size falls back to 13 points. The font and arrow cursor cover the whole
				// range, so they override the parsed HTML fonts.
				Font = NSFont.SystemFontOfSize (fontSize ?? 13);
				attributed.AddAttribute (NSStringAttributeKey.Font, Font, new NSRange (0, attributed.Length));
				attributed.AddAttribute (NSStringAttributeKey.Cursor, NSCursor.ArrowCursor, new NSRange (0, attributed.Length));
			}
			// Runs whether or not the HTML was wrapped, so every link gets the same colour and a
			// clear underline colour.
			foreach (var range in GetLinkRanges (attributed)) {
				attributed.AddAttribute (NSStringAttributeKey.ForegroundColor, urlInitialized, range);
				attributed.AddAttribute (NSStringAttributeKey.UnderlineColor, NSColor.Clear, range);
			}
			(TextStorage as NSMutableAttributedString)?.SetString (attributed);
		}

		List<NSRange> GetLinkRanges (NSAttributedString text)
		{
			var ranges = new List<NSRange> ();
			// The enumeration visits each run of the string, including runs with no link. Only
			// runs with a non-null value are kept, so "a link b" with a link on "link" yields the
			// single range (2, 4).
			var callback = new NSAttributedStringCallback (delegate (NSObject value, NSRange range, ref bool stop) {
				if (value != null) {
					ranges.Add (range);
				}
			});
			text.EnumerateAttribute (NSStringAttributeKey.Link, new NSRange (0, text.Length), NSAttributedStringEnumeration.None, callback);
			return ranges;
		}

		public override void ClickedOnLink (NSObject link, nuint charIndex)
		{
			// Only NSUrl values raise the event, passing the absolute string; other link objects
			// are ignored.
			if (link is NSUrl url) {
				userDataHandle?.Invoke (url.AbsoluteString);
			}
		}
	}

	/// <summary>
	/// A window subclass registered for nib loading; its constructors and AwakeFromNib only pass
	/// through to the base class.
	/// </summary>
	[Register ("USBPasswordWindow")]
	public sealed class PathType : NSWindow
	{
		public PathType (IntPtr handle) : base (handle)
		{

		}

		[Export ("initWithCoder:")]
		public PathType (NSCoder coder) : base (coder)
		{

		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
		}
	}
}
