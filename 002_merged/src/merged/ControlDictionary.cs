/*
 * Hands out one lock object per key, creating it on first request, and can run an action while
 * holding every lock created so far.
 */
using System.Collections.Generic;
using System.Threading;
namespace merged
{
	internal sealed class ControlDictionary<A>
    {
        private readonly System.Collections.Generic.Dictionary<A, object> locks = new System.Collections.Generic.Dictionary<A, object> { };
        public void FormatMenuItem(System.Action action)
        {
            // Holding the dictionary lock keeps new keys from being added between the enter and
            // exit loops, so both loops walk the same set of objects.
            lock (locks)
            {
                try
                {
                    foreach (object current in locks.Values)
                    {
                        System.Threading.Monitor.Enter(current);
                    }
                    action.Invoke();
                }
                finally
                {
                    foreach (object current in locks.Values)
                    {
                        System.Threading.Monitor.Exit(current);
                    }
                }
            }
        }
        public object this[A key]
        {
            get
            {
                lock (locks)
                {
                    if (locks.ContainsKey(key))
                    {
                        return locks[key];
                    }
                    // A missing key gets a new object stored under it, so every later request for
                    // that key returns the same instance.
                    return locks[key] = new object();
                }
            }
        }
    }
}
