// Stand-in for AppKit.NSApplication: CurrentEvent (none here: there is no input device).
namespace AppKit
{
	public partial class NSApplication
	{
		public virtual NSEvent CurrentEvent { get; internal set; }
	}
}
