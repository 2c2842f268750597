/*
 * Declares a generic three-argument delegate over types A, T1 and T2 that returns nothing.
 */
namespace merged
{
    public delegate void RegistrySite<A, T1, T2>(
        A a1, T1 a2, T2 a3
    );
}
