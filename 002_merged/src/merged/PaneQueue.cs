/*
 * Declares a generic delegate that takes arguments of types A and T1 and returns nothing.
 */
namespace merged
{
    public delegate void PaneQueue<A, T1>(
        A a1, T1 a2
    );
}
