// Stand-in for AppKit.NSNib: 003_EVDANOR passes one by handle.
using Foundation;

namespace AppKit
{
	public partial class NSNib : NSObject
	{
	}
}
