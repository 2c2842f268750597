/*
 * Three values, 0 to 2; return_ has an underscore because return is a C# keyword.
 */
namespace merged
{
	public enum BuilderQueue
	{
		apply,
		return_,

		rerender
	}
}
