// Stand-in for CoreAnimation.CALayer: 003_EVDANOR's files import CoreAnimation and use none of it.
namespace CoreAnimation
{
	public partial class CALayer
	{
	}
}
