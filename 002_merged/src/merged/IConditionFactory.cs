/*
 * A parameterless factory that returns a value of type A.
 */
namespace merged
{
    public delegate A ConditionFactory<A>();
}
