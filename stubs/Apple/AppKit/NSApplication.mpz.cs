// Stand-in for AppKit.NSApplication (members the program's P-Z files use): the main window is the
// open window that is key, as there is one main window and it takes the key status here.
using System.Linq;

namespace AppKit
{
	public partial class NSApplication
	{
		public virtual NSWindow MainWindow => NSWindow.Open.FirstOrDefault (w => w.IsKeyWindow && !w.IsSheet);
	}
}
