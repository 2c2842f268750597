namespace merged
{
    /// <summary>
    /// Three-argument callback with no result.
    /// </summary>
    public delegate void DockingPaneSet<A, T1, T2>(A first, T1 second, T2 third);
}
