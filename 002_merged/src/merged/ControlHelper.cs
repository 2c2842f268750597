/*
 * One method that takes a ContextList followed by four strings.
 */
namespace merged
{
	public interface ControlHelper
	{
		void ToggleRegistry(ContextList p0, string p1, string p2, string p3, string p4);
	}
}
