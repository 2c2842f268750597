namespace merged
{
    /// <summary>
    /// The answer of the secure store (StoreStack) to a read or check: whether it succeeded, and
    /// the text it hands back, a message when it failed. The version in Library.cs called it
    /// AddinInvoker, with the fields variableHandle and dso.
    /// </summary>
    public sealed class MenuItemHelper
    {
        public bool urlInitialized;
        public string userDataHandle;
    }
}
