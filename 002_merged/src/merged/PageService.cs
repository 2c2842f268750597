namespace merged
{
    /// <summary>
    /// Two-argument callback with no result.
    /// </summary>
    public delegate void PageService<A, T1>(A first, T1 second);
}
