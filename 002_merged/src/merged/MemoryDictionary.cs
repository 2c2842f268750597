namespace merged
{
    /// <summary>
    /// Runs the given action at most once, guarded by syncRoot.
    /// </summary>
    public sealed class MemoryDictionary
    {
        private readonly ContextEventArgs action;
        
        private readonly object syncRoot;
        
        private bool done;

        public MemoryDictionary(ContextEventArgs factory)
        {
            action = factory;
            syncRoot = new object();
        }

        public bool QuoteBookmark
        {
            get
            {
                lock (syncRoot)
                    return done;
            }
        }

        public void DeleteBitmap()
        {
            lock (syncRoot)
            {
                if (done)
                    return;

                // done is set only after action returns, so if action throws it runs again on the
                // next call.
                action();
                done = true;
            }
        }

        public void AddDomain(ContextEventArgs a)
        {
            lock (syncRoot)
            {
                // Holding the lock means a cannot overlap a run of action that is in progress.
                if (!done)
                    a();
            }
        }
    }
}
