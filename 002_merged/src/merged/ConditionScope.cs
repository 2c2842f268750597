namespace merged
{
    /// <summary>
    /// Single-argument callback with no result.
    /// </summary>
    public delegate void ConditionScope<A>(A value);
}
