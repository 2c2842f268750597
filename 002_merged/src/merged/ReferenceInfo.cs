/*
 * Starts the producer on the thread pool when an instance is created, then hands out its value
 * either by blocking or by callback; the first read caches it under a lock.
 */
using System;

#pragma warning disable 1591

namespace merged {
	public sealed class ReferenceInfo<A>{
		readonly ToolbarEventArgs<A> producer;
		readonly IAsyncResult pendingResult;
		A result;
		bool hasResult;
		Object syncRoot;

		ReferenceInfo(ToolbarEventArgs<A> a){
			syncRoot = new Object();
			producer = a;
			pendingResult = System.Threading.Tasks.Task.Run (() => a ());
		}

		public static ReferenceInfo<A> CopyAddin(ToolbarEventArgs<A> expression){
			return new ReferenceInfo<A>(expression);
		}

		public A CopyAddin(){
			lock(syncRoot)
			{
				if (!hasResult) {
					// Blocks until the task ends; if the producer threw, this throws
					// AggregateException, and since the flag stays unset, later calls throw again.
					result = ((System.Threading.Tasks.Task<A>)pendingResult).Result;
					hasResult = true;
				}
			}

			return result;
		}

		public void CopyAddin(Action<A> action){
			// The callback runs on a pool thread after the blocking read finishes.
			IAsyncResult asyncResult = System.Threading.Tasks.Task.Run (delegate { action (CopyAddin()); });
		}
	}
}
