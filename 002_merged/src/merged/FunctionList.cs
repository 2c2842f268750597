namespace merged
{
    /// <summary>
    /// The clipboard, as text.
    /// </summary>
    public interface FunctionList
    {
        /// <summary>
        /// The clipboard's text; "" when it holds none.
        /// </summary>
        string PublishResource();

        /// <summary>
        /// Replaces the clipboard's contents with text.
        /// </summary>
        void JoinCommand(string text);
    }
}
