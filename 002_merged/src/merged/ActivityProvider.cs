using System;
using System.Text;
using AppKit;
using Foundation;

namespace merged
{
	/// <summary>
	/// A text view that shows a short HTML text with links; a click on a link raises
	/// managerAvailable with the link's address instead of opening it.
	/// </summary>
	[Register ("ActivityProvider")]
	public class ActivityProvider : NSTextView
	{
		public event Action<string> managerAvailable = delegate { };

		public ActivityProvider (IntPtr handle) : base (handle)
		{
		}

		public ActivityProvider ()
		{
		}

		/// <summary>
		/// The style block put before the HTML text: the font family, bold, centred text and
		/// whether links are underlined.
		/// </summary>
		public static string UpdateFunction (bool bold, bool center, bool underline, string fontFamily)
		{
			var style = new StringBuilder ("<style>body{font-family:'");
			style.Append (fontFamily).Append ("';");
			if (bold)
				style.Append ("font-weight:bold;");
			if (center)
				style.Append ("text-align:center;");
			style.Append ("}a{text-decoration:").Append (underline ? "underline" : "none").Append (";}</style>");
			return style.ToString ();
		}

		/// <summary>
		/// Shows the HTML text; selectable says whether the text can be selected, and font, when
		/// given, replaces the HTML's own font.
		/// </summary>
		public void UncheckEditor (string html, bool selectable, NSFont font = null)
		{
			NSDictionary attributes;
			var text = new NSAttributedString (NSData.FromString (html ?? string.Empty, NSStringEncoding.UTF8), new NSAttributedStringDocumentAttributes { DocumentType = NSDocumentType.HTML }, out attributes);
			Editable = false;
			Selectable = selectable;
			TextStorage.SetString (text);
			if (font != null)
				Font = font;
		}

		public void AttachClient (Action<string> handler)
		{
			managerAvailable += handler;
		}

		public override void ClickedOnLink (NSObject link, nuint charIndex)
		{
			managerAvailable (link == null ? null : link.ToString ());
		}
	}
}
