/*
 * A generic callback that takes one A argument and returns nothing.
 */
namespace merged
{
	public delegate void ClientQueue<A>(A a1);
}
