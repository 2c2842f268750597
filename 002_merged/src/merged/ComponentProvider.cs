namespace merged
{
    /// <summary>
    /// Two-argument function returning T2; the result type matches the second type parameter's slot
    /// name only.
    /// </summary>
    public delegate T2 ComponentProvider<A, T1, T2>(A first, T1 second);
}
