namespace merged
{
    /// <summary>
    /// A preview pane for one kind of item (ConfigEventArgs lists them, PathSet picks one for a
    /// tag): it fills itself from a command (XmlFileSet) and is shown or hidden with the session
    /// that its extract action reports to.
    /// </summary>
    public interface SolutionHelper : XmlFileSet
    {
        void RebuildPage(bool show, DialogSite session);
    }
}
