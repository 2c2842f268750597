namespace merged
{
    /// <summary>
    /// A switch that a LineResolver keeps on or off.
    /// </summary>
    public enum OptionsSerializer
    {
        lockCollection,
        nextWrapper,
    }
}
