namespace merged
{
    /// <summary>
    /// Another version's console command that the service (ViewSite.RemoveSelection) takes; LineSettings is one.
    /// </summary>
    internal interface FunctionFactory
    {
    }
}
