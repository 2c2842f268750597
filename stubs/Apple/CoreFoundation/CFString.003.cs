// Stand-in for CoreFoundation.CFString: a file of 003_EVDANOR imports CoreFoundation and uses none of it.
namespace CoreFoundation
{
	public partial class CFString
	{
	}
}
