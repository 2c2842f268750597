/*
 * Declares a generic one-argument delegate that maps a value of type A to T1.
 */
namespace merged
{
    public delegate T1
    ProcessOptions<A, T1>(A a);
}
