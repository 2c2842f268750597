using AppKit;

namespace merged
{
	public sealed class TextFileConverter : FunctionList
	{
		public TextFileConverter () { }

		// Apple NSPasteboard types as string constants
		static string [] urlInitialized = new string [] {
			"NSStringPboardType"
		};

		// Gets a string from the clipboard
		public string PublishResource() {
			string text = "";
			DeviceDictionary.TestBuilder (new ContextEventArgs (() => {
				// The call returns null when the pasteboard holds no string, so the result is
				// normalised to "" below.
				text = NSPasteboard.GeneralPasteboard.GetStringForType (urlInitialized [0]);
			}));

			if (text == null) {
				text = "";
			}

			return text;
		}

		// Sets a string to the clipboard
		public void JoinCommand (string text) {
			DeviceDictionary.TestBuilder (new ContextEventArgs (() => {
				// Declaring types clears the pasteboard, so earlier contents are replaced and not
				// merged.
				NSPasteboard.GeneralPasteboard.DeclareTypes (urlInitialized, null);
				NSPasteboard.GeneralPasteboard.SetStringForType (text, urlInitialized [0]);
			}));
		}
	}
}
