/*
 * Declares a generic two-argument delegate that returns a value of its third type parameter.
 */
namespace merged
{
    public delegate T2 MenuItemEventArgs<A, T1, T2>(A a1, T1 a2);
}
