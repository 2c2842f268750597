namespace merged
{
    /// <summary>
    /// Another version's console command that the service (ViewSite.EditMenuItem) takes.
    /// </summary>
    internal interface ReferenceQueue
    {
    }
}
