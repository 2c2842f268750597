// Stand-in for AppKit.NSApplication.BeginSheet(NSWindow, NSWindow): shows the sheet on the document
// window, as NSWindow.BeginSheet does here.
namespace AppKit
{
	public partial class NSApplication
	{
		public virtual void BeginSheet (NSWindow sheet, NSWindow docWindow) => docWindow.BeginSheet (sheet, null);
	}
}
