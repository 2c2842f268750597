/*
 * Supplies a first-in, first-out ConcurrentQueue as the collection that the multithreaded worker
 * base drains, so items are taken in the order they were added.
 */
using System.Collections.Concurrent;

namespace merged
{
    internal sealed class DeploymentManager<T> : TextFileContext<T>
    {
        private ConcurrentQueue<T> queue = new ConcurrentQueue<T>();

        public DeploymentManager(int threadCount, string arg, System.Action<T, int> processFunc, int time) : base(threadCount, arg, processFunc, time)
        {
        }

        protected override IProducerConsumerCollection<T> ToggleRegistry => queue;
    }
}
