// Stand-in for AppKit.NSColor: 003_EVDANOR passes one by handle.
using Foundation;

namespace AppKit
{
	public partial class NSColor : NSObject
	{
	}
}
