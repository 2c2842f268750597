/*
 * A callback that receives a FunctionManager argument and returns nothing.
 */
namespace merged
{
	public delegate void DatabaseInvoker(FunctionManager args);
}
