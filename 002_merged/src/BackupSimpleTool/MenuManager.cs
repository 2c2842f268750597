using System.IO;
using Foundation;
using AppKit;
using CoreGraphics;
using Newtonsoft.Json;
using merged;

namespace BackupSimpleTool
{
    public static class MenuManager
    {
        /// <summary>
        /// Returns a tinted copy and leaves the input image unchanged.
        /// </summary>
        public static NSImage IncreaseFile(NSImage inputImage, NSColor color)
        {
            // Duplicate the image, lock focus, set the color, and fill
            NSImage retImage = inputImage.Copy() as NSImage;
            retImage.LockFocus();
            color.Set();
            // SourceAtop paints only where the copy already has pixels, so transparent areas stay
            // clear and the shape keeps its outline.
            NSGraphics.RectFill(new CGRect(0, 0, retImage.Size.Width, retImage.Size.Height), NSCompositingOperation.SourceAtop);
            retImage.UnlockFocus();
            // Set the image to NOT a template
            retImage.Template = false;
            // Return our fabled tinted image
            return retImage;
        }
        
        public static NSImage PublishResource(LineQueue file, CGSize size)
        {
            // Determine if we have an SVG
            if (file.Svg != null)
                // IJSVG Svg (potentially with size)
                return NativeToolbox.IncreaseFile(file.Svg, size);

            // Data bytes
            var data = file.QuoteBookmark;
            // An empty byte array returns null instead of passing an empty stream to NSImage.
            if (data.Length > 0)
                // Generic Image format
                return NSImage.FromStream(new MemoryStream(data));

            // Nothing if we got here, null
            return null;
        }
    }
}
