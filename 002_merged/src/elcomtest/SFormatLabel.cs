using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using AppKit;
using Foundation;

namespace elcomtest
{
	/// <summary>
	/// A label whose text may hold placeholders that are filled in later; every constructor runs
	/// the same setup so the placeholder table is always built.
	/// </summary>
	[Register ("FormatLabel")]
	public class SFormatLabel : NSTextField
	{
		#region Constructors

		// Called when created from unmanaged code
		public SFormatLabel (IntPtr handle) : base (handle)
		{
			FormatLabel ();
		}

		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public SFormatLabel (NSCoder coder) : base (coder)
		{
			FormatLabel ();
		}

		public SFormatLabel () : base ()
		{
			FormatLabel ();
		}

		[Export ("initWithFrame:")]
		public SFormatLabel (CoreGraphics.CGRect frame) : base (frame)
		{
			FormatLabel ();
		}

		void FormatLabel()
		{
			// Before making changes to the attributed string, store a local copy
			AttributedStringValue = base.AttributedStringValue;
		}
		#endregion

		public override string StringValue {
			get {
				return this.AttributedStringValue.Value;
			}
			set {
				this.AttributedStringValue = new NSAttributedString (value);
			}
		}

		public override NSAttributedString AttributedStringValue {
			get {
				return base.AttributedStringValue;
			}
			// Every new value replaces the stored original and clears any placeholder values set
			// before.
			set {
				base.AttributedStringValue = value;
				CheckAttributedString();
			}
		}

		// Replaces a given placeholder string with another string
		public void ReplacePlaceholder(string originalPlaceholder, string replacement)
		{
			// An unknown name is added as a new key; replacing runs at once against the stored
			// original.
			placeholders[originalPlaceholder] = replacement;
			ReplacePlaceholders();
		}

		public string GetPlaceholder(string name)
		{
			// Throws if the name was never found in the text.
			return placeholders[name];
		}

		// Bolds a portion of the string that matches the given string
		public void BoldString (string boldString)
		{
			NSMutableAttributedString newstring = new NSMutableAttributedString (this.originalAttributedString);
			string str = newstring.Value;
			// The bold is applied to the stored original, not the filled-in text, and only the
			// first match is bolded; a missing string gives index -1.
			NSRange range = new NSRange (str.IndexOf(boldString), boldString.Length);
			newstring.AddAttribute (NSStringAttributeKey.Font, NSFont.BoldSystemFontOfSize (Font.PointSize), range);
			AttributedStringValue = newstring;
		}

		// Stores the label's attributed string and its placeholders
		void CheckAttributedString()
		{
			originalAttributedString = new NSAttributedString(AttributedStringValue);
			placeholders = new Dictionary<string, string>();
			// Each distinct match is stored once with an empty value, so placeholders show as
			// blank until they are set.
			Match match = Regex.Match(originalAttributedString.Value, LocationWindow.GetSettings (2201));
			while(match.Success) {
				string placeholder = match.Value;
				if (!placeholders.ContainsKey(placeholder))
					placeholders.Add(placeholder,"");
				match = match.NextMatch();
			}
			ReplacePlaceholders();
		}

		// Replaces the original placeholder with its new value
		void ReplacePlaceholders()
		{
			// Always starts from the stored original, so earlier replacements never pile up.
			NSMutableAttributedString newString = new NSMutableAttributedString(originalAttributedString);
			string newStr = newString.Value;
			foreach (KeyValuePair<string, string> pair in placeholders) {
				// It looks like NSAttributedString.Replace uses UTF-16-based char index, instead of UInt32-based...
				// Will have to calculate UTF-16 based length
				NSRange range = new NSRange(newStr.IndexOf(pair.Key), pair.Key.Length);
				newString.Replace(range,pair.Value);
				// Also alter the string version, in case we have a placeholder with same name twice
				newStr = newStr.Replace(pair.Key,pair.Value);
			}
			// Writes to the base, not the override, so the stored original is not overwritten by
			// the filled-in text.
			base.AttributedStringValue = newString;
            // Resize the label
            if (!Cell.Wraps)
                SizeToFit();
		}

		// Stores a copy of attributed string we can refer to later
		NSAttributedString originalAttributedString;

		Dictionary<string,string> placeholders;
	}
}
