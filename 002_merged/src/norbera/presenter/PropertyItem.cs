namespace norbera.presenter
{
    /// <summary>
    /// The optional parts of one details row, as DetailsVM.Add takes them (written from its
    /// callers, which pass none of them yet): a formatter that turns the value into its shown
    /// text, the row's options, and a handler run when the row's link is clicked.
    /// </summary>
    public static class PropertyItem
    {
        public delegate string FormatterCallback(object value);

        public sealed class EntityOptions
        {
        }

        public delegate void ScriptHandler();
    }
}
