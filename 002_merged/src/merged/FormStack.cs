namespace merged
{
    /// <summary>
    /// A pane that the main view shows in its container.
    /// </summary>
    public interface FormStack
    {
    }
}
