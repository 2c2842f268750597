// Stand-in for AppKit.NSApplication (the members the other folders call): the old-style sheet call,
// which shows the sheet on the document window as NSWindow.BeginSheet does.
namespace AppKit
{
	public partial class NSApplication
	{
		public virtual void BeginSheet (NSWindow sheet, NSWindow docWindow)
		{
			docWindow?.BeginSheet (sheet, null);
		}
	}
}
