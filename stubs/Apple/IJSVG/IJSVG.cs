// Stand-in for the IJSVG framework (a native macOS SVG renderer, bound as IJSVG.IJSVG) that the new-backup
// sheet draws its bundled icons with. It is native Mac code like the Apple frameworks, so it sits beside them.
// No renderer: it reads the SVG file and hands back an NSImage of the asked size holding nothing drawn.
using System.IO;
using AppKit;
using CoreGraphics;
using Foundation;

namespace IJSVG
{
	public partial class IJSVG : NSObject
	{
		readonly string path;

		public IJSVG (string filePath)
		{
			path = filePath;
		}

		public NSImage ImageWithSize (CGSize size, bool flipped)
		{
			if (path == null || !File.Exists (path))
				return null;
			return new NSImage (size);
		}
	}
}
