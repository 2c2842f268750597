namespace merged
{
    /// <summary>
    /// Another version's console command that the service (ViewSite.ExitDockingPane) takes.
    /// </summary>
    internal interface ActionStack
    {
    }
}
