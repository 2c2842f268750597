namespace merged
{
    /// <summary>
    /// Adds an array of keys to the bool indexer from StubLayout.
    /// </summary>
    public interface DeploymentConverter<A> : StubLayout<A>
    {
        A[] ConnectLine { get; }
    }
}
