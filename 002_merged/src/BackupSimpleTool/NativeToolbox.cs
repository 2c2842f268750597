using System;
using System.IO;
using Foundation;
using AppKit;
using CoreGraphics;
using MemoryDesigner = merged.MemoryDesigner;

// Moved here from BackupSimpleTool/TKWindowController.cs, unchanged, so that the program's callers of
// the SVG loader (StreamScope, OverviewTabController, BookmarkHelper) build while that window cannot yet.
namespace BackupSimpleTool
{
    /// <summary>
    /// Loads SVG icons bundled with the app through IJSVG and renders them at a requested size.
    /// </summary>
    internal sealed class NativeToolbox
    {
		public NativeToolbox ()
		{
		}
		
        // Get the image from IJSVG and return an NSImage
        public static NSImage IncreaseFile (Uri path, CGSize size)
        {
            return IncreaseFile (GetStringBeforeDot (path), size);
        }

		/// <summary>
		/// The name is cut at the first dot. For example, a Uri ending in arrow.dark.svg gives
		/// arrow. A name without a dot is returned whole.
		/// </summary>
		static string GetStringBeforeDot (Uri path)
		{
			return Path.GetFileName(path.ToString ()).Split ('.') [0];
		}

		/// <summary>
		/// Names given as strings are always looked up in one fixed bundle subdirectory.
		/// </summary>
		public static NSImage IncreaseFile (String path, CGSize size)
		{
			return JoinCommand(path, size, MemoryDesigner.PublishResource (145404));
		}

		/// <summary>
		/// The path must leave out the extension, which is supplied here. A null subdir searches
		/// the bundle's top level.
		/// </summary>
		public static NSImage JoinCommand (String path, CGSize size, String subdir = null)
		{
			String filePath;
			if (subdir == null)
			{
				filePath = NSBundle.MainBundle.PathForResource(path, MemoryDesigner.PublishResource (31643));
			}
			else
			{
				filePath = NSBundle.MainBundle.PathForResource(path, MemoryDesigner.PublishResource (31643), subdir);
			}
			var svg = new IJSVG.IJSVG(filePath);
			return svg.ImageWithSize (size, true);
		}
    }
}
