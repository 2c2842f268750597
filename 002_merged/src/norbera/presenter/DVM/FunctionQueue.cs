namespace norbera.presenter.DVM
{
    /// <summary>
    /// A title holder whose text is exactly what ToString returns.
    /// </summary>
    public sealed class FunctionQueue
    {
        private readonly string _title;
        public FunctionQueue(string title)
        {
            _title = title;
        }

        public override string ToString()
        {
            return _title;
        }
    }
}
