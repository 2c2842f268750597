using System;
using System.Collections.Generic;
using System.Threading;

namespace merged
{
    /// <summary>
    /// Provides a lock object per key, so that work guarded by
    /// different keys does not block each other.
    /// </summary>
    sealed class AssemblyProvider<T>
    {
        readonly Dictionary<T, object> locks = new Dictionary<T, object>();
        
        public void PublishResource(Action a)
        {
            // Holding the dictionary lock stops new keys from being added while every key lock is
            // held. All the locks are entered before a runs and exited in the finally block.
            lock (locks)
                try
                {
                    foreach (object obj in locks.Values)
                        Monitor.Enter(obj);
                    a();
                }
                finally
                {
                    foreach (object obj in locks.Values)
                        Monitor.Exit(obj);
                }
        }

        public object this[T item]
        {
            get
            {
                // Creates the lock object on first use, under the dictionary lock, so every caller
                // asking for the same key gets the same object.
                lock (locks)
                    return locks.ContainsKey(item) ? locks[item] : locks[item] = new object();
            }
        }
    }
}
