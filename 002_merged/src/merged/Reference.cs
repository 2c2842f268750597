namespace merged
{
    /// <summary>
    /// Two-argument callback with no result.
    /// </summary>
    public delegate void Reference<A, T1>(A first, T1 second);
}
