namespace merged
{
    /// <summary>
    /// Parameterless factory returning A.
    /// </summary>
    public delegate A QueueLoader<A>();
}
