namespace merged
{
    /// <summary>
    /// Another version's console command that the service (ViewSite.RemoveDomain) takes; OutlineHelper is one.
    /// </summary>
    internal interface PcitureSerializer
    {
    }
}
