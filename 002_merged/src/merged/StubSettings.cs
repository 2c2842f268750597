namespace merged
{
    /// <summary>
    /// Three-argument function returning T3.
    /// </summary>
    public delegate T3 StubSettings<A, T1, T2, T3>(A first, T1 second, T2 third);
}
