namespace merged
{
    /// <summary>
    /// Loads a package with overrides; trySourcesOnly narrows the load.
    /// </summary>
    public interface DeviceFactory
    {
        void LoadProject(LineDesigner package, AspectScope overrides, bool trySourcesOnly);
        void ListCondition(bool hasTranslatableContent, string type);
    }
}
