using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using merged;
using MemoryDesigner = merged.MemoryDesigner;

namespace iBrowser.Mac
{
	/// <summary>
	/// Runs queued tasks on thread-pool work items, with at most maxDegreeOfParallelism running at
	/// once. Tasks start in the order they were queued.
	/// </summary>
	public sealed class ClientStream : TaskScheduler
	{
		// Indicates whether the current thread is processing work items.
		[ThreadStatic] static bool currentThreadIsProcessingItems;

		// The maximum concurrency level allowed by this scheduler.
		readonly int maxDegreeOfParallelism;

		// The number of delegates currently queued or running.
		int delegatesQueuedOrRunning;


		// The list of tasks to be executed 
		readonly LinkedList<Task> tasks = new LinkedList<Task>(); // protected by lock(tasks)

		public ClientStream(int maxDegreesOfParallelism)
		{
			// With a limit below 1, the check in QueueTask would never pass, so no worker would be
			// queued and no task would ever run.
			if (maxDegreesOfParallelism < 1) throw new System.ArgumentOutOfRangeException(MemoryDesigner.PublishResource(142187));
			maxDegreeOfParallelism = maxDegreesOfParallelism;
		}

		protected sealed override void QueueTask(Task task)
		{
			// Add the task to the list of tasks to be processed.  If there aren't enough
			// delegates currently queued or running to process tasks, schedule another.
			lock (tasks)
			{
				var node = tasks.AddLast(task);
				// The count is checked and raised under the same lock, so concurrent calls cannot
				// exceed the limit. For example, with a limit of 2, three quick tasks start two
				// workers, and the third task waits for one of them.
				if (delegatesQueuedOrRunning < maxDegreeOfParallelism)
				{
					++delegatesQueuedOrRunning;
					NotifyThreadPoolOfPendingWork();
				}
			}
		}

		// Inform the ThreadPool that there's work to be executed for this scheduler.
		private void NotifyThreadPoolOfPendingWork()
		{
			// Queue the delegate to the thread pool.  We do this
			// instead of creating a new Thread because it's much
			// more efficient to use the ThreadPool.
			bool x = ThreadPool.UnsafeQueueUserWorkItem(new WaitCallback(ProcessQueuedTasks), null);
		}

		// Attempt to remove a previously scheduled task from the scheduler.
		protected sealed override bool TryDequeue(Task task)
		{
			// This succeeds only while the task is still in the list. Once a worker has removed
			// it, this returns false.
			lock (tasks) return tasks.Remove(task);
		}

		// Try to execute a task synchronously on the current thread
		protected sealed override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
		{
			// If this thread isn't already processing a task, we don't support inlining
			if (!currentThreadIsProcessingItems) return false;

			// If the task was previously scheduled and now we're trying to execute
			// it inline, remove it from the queue first.
			if (taskWasPreviouslyQueued)
			{
				// If a worker has already taken the task, inlining is refused.
				if (TryDequeue(task))
					return TryExecuteTask(task);
				else
					return false;
			}
			else
			{
				// If the task wasn't previously scheduled, simply execute it inline.
				return TryExecuteTask(task);
			}
		}

		// Gets the maximum concurrency level this scheduler supports.
		public sealed override int MaximumConcurrencyLevel
		{
			get { return maxDegreeOfParallelism; }
		}

		// Gets the tasks scheduled to this scheduler.
		protected sealed override System.Collections.Generic.IEnumerable<Task> GetScheduledTasks()
		{
			bool x = false;
			try
			{
				// TryEnter never blocks. If another thread holds the lock, NotSupportedException
				// is thrown, which the TaskScheduler contract permits here.
				Monitor.TryEnter(tasks, ref x);
				if (x)
					return tasks;
				else
					throw new System.NotSupportedException();
			}
			finally
			{
				if (x) Monitor.Exit(tasks);
			}
		}

		// This is the work item delegate that's queued to the ThreadPool
		// and that processes tasks from the queue.
		private void ProcessQueuedTasks(object state)
		{
			// Marks this thread so that TryExecuteTaskInline allows inlining only on worker
			// threads.
			currentThreadIsProcessingItems = true;

			try
			{
				// Process all available items in the queue.
				while (true)
				{
					Task item;
					lock (tasks)
					{
						if (tasks.Count == 0)
						{
							// The decrement shares the lock that QueueTask uses, so a task added
							// after this point starts a new worker and is not left stranded.
							--delegatesQueuedOrRunning;
							break;
						}
						item = tasks.First.Value;
						tasks.RemoveFirst();
					}

					// Execute the task we pulled out of the queue
					bool x = base.TryExecuteTask(item);
				}
			}
				
			// We're done processing items on the current thread
			finally
			{
				// This is reset in finally because pool threads are reused. A leftover true would
				// allow inlining on unrelated work.
				currentThreadIsProcessingItems = false;
			}
		}
	}
}
