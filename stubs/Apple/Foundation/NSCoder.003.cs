// Stand-in for Foundation.NSCoder: 003_EVDANOR's initWithCoder: constructors take one.
namespace Foundation
{
	public partial class NSCoder : NSObject
	{
	}
}
