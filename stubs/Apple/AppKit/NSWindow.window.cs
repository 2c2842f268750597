// Stand-in for AppKit.NSWindow: CurrentEvent, the event the application is dispatching.
namespace AppKit
{
	public partial class NSWindow
	{
		public virtual NSEvent CurrentEvent => NSApplication.SharedApplication.CurrentEvent;
	}
}
