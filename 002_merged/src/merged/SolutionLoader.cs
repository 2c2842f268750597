/*
 * Text field, exported as FormatLabel, that treats assigned text as a template with placeholders
 * like {3} and displays it with each placeholder swapped for a stored string. Assigning text
 * re-parses the template and resets every replacement to empty. Setting a replacement rebuilds
 * from the saved template and writes to the base property, so no re-parse happens.
 */
using System;
using Foundation;
using AppKit;
using CoreGraphics;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace merged {
	[Register("FormatLabel")]
	public class SolutionLoader : NSTextField {
		//
		// Pattern
		//
		NSAttributedString urlInitialized;

		// Keyed by number.
		Dictionary<string, string> userDataHandle;

		static string childOutput;

		#region Constructors
		public SolutionLoader (IntPtr handle) : base (handle) { QuoteBookmark (); }

		[Export ("initWithCoder:")]
		public SolutionLoader (NSCoder coder) : base (coder) { QuoteBookmark (); }

		public SolutionLoader () { QuoteBookmark (); }

		[Export ("initWithFrame:")]
		public SolutionLoader (CGRect frame) : base (frame) { QuoteBookmark (); }
		/// <summary>
		/// Re-assigning the current value runs the parse during construction, so the template and
		/// dictionary exist before any replacement call.
		/// </summary>
		void QuoteBookmark () {
			// Initialize	
			AttributedStringValue = base.AttributedStringValue;
		}
		#endregion

		#region Public Methods

		public override string StringValue {
			get {
				// Returns the displayed text, with replacements already applied.
				return AttributedStringValue.Value;
			}
			set {
				AttributedStringValue = new NSAttributedString (value);
			}
		}

		// Whenever you set the string, re-add images
		public override NSAttributedString AttributedStringValue {
			get {
				return base.AttributedStringValue;
			}
			set {
				base.AttributedStringValue = value;
				LoadActivity ();
			}
		}

		public void DeleteBitmap (string number, string replacement) {
			userDataHandle [number] = replacement;
			UncheckQueue ();
		}

		/// <summary>
		/// Keys keep their braces, e.g. "{1}"; an unknown key throws KeyNotFoundException.
		/// </summary>
		public string AddDomain (string number) {
			return userDataHandle [number];
		}

		/// <summary>
		/// Bolds the first occurrence of word in the template; assigning the result makes it the
		/// new template, so all replacements reset to empty.
		/// </summary>
		public void UncheckEditor (string word) {
			NSMutableAttributedString text = new NSMutableAttributedString(urlInitialized);

			// Manipulate the text
			string tempString = text.Value;
			NSRange newRange = new NSRange (tempString.IndexOf(word), word.Length);
			text.AddAttribute (NSStringAttributeKey.Font, NSFont.BoldSystemFontOfSize(Font.PointSize), newRange);

			// Add the attributed string
			AttributedStringValue = text;
		}
		#endregion

		#region Private Methods
		void LoadActivity() {
			urlInitialized = new NSAttributedString (base.AttributedStringValue);

			// Add the Nums with the default resource image
			userDataHandle = new Dictionary<string, string> ();
			// Keys are whole matches with braces: "Hi {1} and {2}" yields keys "{1}" and "{2}" and
			// at first shows "Hi  and ". A repeated placeholder makes Add throw.
			var matches = Regex.Match (urlInitialized.Value, "{(\\d+?)}");
			while (matches.Success) {
				var num = matches.Value;

				userDataHandle.Add (num, "");

				matches = matches.NextMatch ();
			}

			UncheckQueue ();
		}

		void UncheckQueue () {
			var temp = new NSMutableAttributedString (urlInitialized);

			// Manipulate the text
			string tempString = temp.Value;
			foreach (var pair in userDataHandle) {
				NSRange newRange = new NSRange (tempString.IndexOf(pair.Key), pair.Key.Length);
				temp.Replace (newRange, pair.Value);
				tempString = tempString.Replace (pair.Key, pair.Value);
			}

			// Add the attributed string
			base.AttributedStringValue = temp;

			// Resize the text field if it was set to wrap
			if (!Cell.Wraps) {
				SizeToFit ();
			}
		}
		#endregion
	}
}
