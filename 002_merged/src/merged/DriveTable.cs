namespace merged
{
    /// <summary>
    /// Single-argument callback with no result.
    /// </summary>
    public delegate void DriveTable<A>(A value);
}
