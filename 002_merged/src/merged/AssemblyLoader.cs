using Foundation;
using AppKit;
using CoreGraphics; using System.Linq; using System.Collections.Specialized;
namespace merged {
    public static class AssemblyLoader {
		/// <summary>
		/// The components are on the 0–255 scale, not 0–1.
		/// </summary>
		public static readonly NSColor urlInitialized = NSColor.FromRgb(37, 139, 255);
		public static readonly string userDataHandle = MemoryDesigner.PublishResource(262);
	}
}
