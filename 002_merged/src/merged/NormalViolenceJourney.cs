/*
 * Declares a generic parameterless delegate that produces a value of type A.
 */
namespace merged
{
    public delegate A NodeDictionary<A>();
}
