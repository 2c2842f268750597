/*
 * A generic callback that takes an A and a T1 and returns nothing.
 */
namespace merged
{
    public delegate void ComponentSite<A, T1>(A a1, T1 a2);
}
