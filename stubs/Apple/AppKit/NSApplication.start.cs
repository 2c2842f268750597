// Stand-in for AppKit.NSApplication's main window: the key window among those shown, else the first
// one shown, or null when none is open.
using System.Linq;

namespace AppKit
{
	public partial class NSApplication
	{
		public virtual NSWindow MainWindow {
			get {
				lock (NSWindow.Open)
					return NSWindow.Open.FirstOrDefault (w => w.IsKeyWindow) ?? NSWindow.Open.FirstOrDefault ();
			}
		}
	}
}
