namespace merged
{
    /// <summary>
    /// Pairs a DockingPaneList source with an info payload of type A.
    /// </summary>
    public interface DeploymentList<A>
    {
        DockingPaneList source { get; }
        A info { get; }
    }
}
