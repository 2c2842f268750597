/*
 * Declares a generic delegate that takes A, T1 and T2 and returns T3.
 */
namespace merged
{
    public delegate T3
      SymbolEditor<A, T1, T2, T3>(
          A a1, T1 a2, T2 a3
      );
}
