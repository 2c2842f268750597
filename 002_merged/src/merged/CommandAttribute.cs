using System;

namespace merged
{
    /// <summary>
    /// Starts the operation immediately and lets callers fetch its result once it is needed, any
    /// number of times.
    /// </summary>
    public sealed class CommandAttribute<A>
    {
        private readonly NodeDictionary<A> asyncOperation;

        /// <summary>The result of the asynchronous operation</summary>
        private readonly IAsyncResult asyncResult;

        /// <summary>The result of the async operation</summary>
        private A result;

        /// <summary>True if result has been requested once</summary>
        private bool resultRetrieved;

        /// <summary>Used to ensure thread-safety of the lazy operation</summary>
        private object syncRoot = new object();

        /// <summary>Initializes the lazy async result with the asynchronous operation</summary>
        /// <param name="operation">The asynchronous operation whose result shall be lazily
        ///   retrieved</param>
        private CommandAttribute(NodeDictionary<A> operation)
        {
            asyncOperation = operation;
            // The operation begins running when the instance is created, not when the result is
            // first requested.
            asyncResult = operation.BeginInvoke(null, null);
        }

        /// <summary>Creates a new instance of the LazyAsyncResult class</summary>
        /// <param name="operation">The asynchronous operation this instance will represent</param>
        public static CommandAttribute<A> AddDomain(NodeDictionary<A> operation)
        {
            return new CommandAttribute<A>(operation);
        }

        /// <summary>Returns the result of the asynchronous operation</summary>
        /// <returns>The result of the asynchronous operation as returned by the
        ///   Delegate.EndInvoke() method</returns>
        /// <remarks>
        ///   <para>Only retrieves the result from Delegate.EndInvoke() once. Subsequent calls will
        ///   receive the cached result.</para>
        ///   <para>This method is thread-safe, but only the first call places an exclusive lock.
        ///   Simultanously incoming calls during evaluation will be blocked, subsequent calls
        ///   will not block as no evaluation is necessary.</para>
        /// </remarks>
        public A UncheckEditor()
        {
            lock(syncRoot) {
                if(!resultRetrieved) {
                    // EndInvoke may be called only once per IAsyncResult, so the result is cached
                    // and the flag set while holding the lock.
                    result = asyncOperation.EndInvoke(asyncResult);
                    resultRetrieved = true;
                }
            }

            return result;
        }

        /// <summary>Schedules a callback after the result has completed (asynchronously)</summary>
        /// <param name="callback">Method that will be called with the result</param>
        public void LoadActivity(Action<A> callback)
        {
            // The callback runs in its own asynchronous invocation, which waits there for the
            // result, so this method returns without blocking.
            System.IAsyncResult triggerResult=new ContextEventArgs((new TriggerParameters{callback=callback, lazyResult=this}).Trigger).BeginInvoke(null, null);
        }

        /// <summary>Used for passing parmeters to the trigger method</summary>
        private sealed class TriggerParameters {
            public Action<A> callback;
            public CommandAttribute<A> lazyResult;
            /// <summary>
            /// Blocks until the operation finishes; an exception thrown by the operation is
            /// rethrown here.
            /// </summary>
            internal void Trigger(){
                callback(lazyResult.UncheckEditor());
            }
        }
    }
}
