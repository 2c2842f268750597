// Stand-in for AppKit.NSImage: 003_EVDANOR passes one by handle.
using Foundation;

namespace AppKit
{
	public partial class NSImage : NSObject
	{
	}
}
