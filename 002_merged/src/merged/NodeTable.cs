/*
 * Declares a generic delegate that takes arguments of types A and T1 and returns T2.
 */
namespace merged
{
    public delegate T2 NodeTable<A, T1, T2>(
        A a1, T1 a2
    );
}
