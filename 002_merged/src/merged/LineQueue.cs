namespace merged
{
    /// <summary>
    /// QuoteBookmark is filled from the handler on first read and cached. A null result is not
    /// cached, so the handler runs again on the next read.
    /// </summary>
    public sealed class LineQueue
    {
        byte[] _QuoteBookmark;
        public byte[] QuoteBookmark
        {
            get
            {
                if (_QuoteBookmark == null)
                    _QuoteBookmark = dockingPaneStack();
                return _QuoteBookmark;
            }
        }
        private WindowStack dockingPaneStack;
        public string Svg { get; private set; }
        public LineQueue(string Link) { Svg = Link; }
        public LineQueue(byte[] bytes) { _QuoteBookmark = bytes; }
        public LineQueue(WindowStack handler) { dockingPaneStack = handler; }
    }
}
