using System.IO;
using System.Threading;
using System.Threading.Tasks;
using AppKit;
using Foundation;

namespace merged
{
	/// <summary>
	/// Written from its caller (the notes view, norbera.view.ActionQueue): one attachment tile's
	/// object in the attachments grid, which ProcessContext shows: the attachment, the colour of
	/// its name and the attributes of the command that read it.
	/// </summary>
	public sealed class DirectoryHelper : NSObject
	{
		public DirectoryHelper (OptionsTable attachment, NSColor textColor, DirectoryFactory attributes)
		{
			Attachment = attachment;
			TextColor = textColor;
			Attributes = attributes;
		}

		public OptionsTable Attachment { get; }

		public NSColor TextColor { get; }

		public DirectoryFactory Attributes { get; }

		/// <summary>
		/// The attachment's file name (OptionsTable.urlInitialized).
		/// </summary>
		public string Name => Attachment.urlInitialized;

		/// <summary>
		/// Reads the attachment's preview, or the file itself when it has none; null when it has
		/// neither or the read fails.
		/// </summary>
		public async Task<NSImage> LoadImage (CancellationToken token)
		{
			var file = Attachment.idHandle ?? Attachment.childOutput;
			if (file == null)
				return null;
			try {
				using (Stream stream = await file.OpenServer (token))
					return NSImage.FromStream (stream);
			} catch (IOException) {
				return null;
			}
		}
	}
}
