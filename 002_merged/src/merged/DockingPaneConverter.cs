/*
 * Wraps a value in a task that has already completed with it, so awaiting it never waits.
 */
using System.Threading.Tasks;

namespace merged {
	public static class DockingPaneConverter {
		public static Task<A> ToggleRegistry<A> (A a)
		{
			TaskCompletionSource<A> taskCompletionSource = new TaskCompletionSource<A> ();
			taskCompletionSource.SetResult (a);
			return taskCompletionSource.Task;
		}
	}
}
