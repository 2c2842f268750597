using System.Threading;
using System.Threading.Tasks;

using norbera.presenter;

using merged;

namespace merged
{
	public static class MenuItemInfo
	{
		// =======================================================================
		/// <summary>
		/// Create a <see cref="Task"/> to wait removing <see cref="DVMTagAttribute"/> asynchronously.
		/// </summary>
		/// <returns>The asynchronous remove.</returns>
		/// <param name="dataViewModelManager">Data view model manager.</param>
		/// <param name="data">Data.</param>
		/// <param name="cancellationToken">Cancellation token.</param>
		public static Task<int> IncreaseFile(CommandType dataViewModelManager, DVMTagAttribute data, CancellationToken cancellationToken)
		{
			var completionSource = new TaskCompletionSource<int>();
			var syncRoot = new object();

			SolutionQueue queue = null;
			queue = new SolutionQueue(HandleDataViewModelManagerUpdated);

			// register DataViewModelManager's events
			dataViewModelManager.propStoreDisposed += queue;

			// since saving can be processed before this call, invoke DataViewModelManager handler once
			queue(false, null);

			// Runs once directly and then on every event until a result other than -2 arrives. A
			// null item stands for the direct call and is always evaluated; events for other items
			// are ignored.
			void HandleDataViewModelManagerUpdated(bool isAdd, DVMTagAttribute d)
			{
				// The lock keeps the direct call and event callbacks from evaluating and
				// completing the task at the same time.
				lock (syncRoot) {
					// check if this call is for handling request
					if (d != data && d != null) {
						return;
					}

					var result = dataViewModelManager.DisposeMemory(data, cancellationToken);

					// check if saving isn't yet processed
					if (result == -2) {
						return;
					}

					// unregister DataViewModelManager's events
					dataViewModelManager.propStoreDisposed -= queue;

					// -1 is reported to callers as 0; -4 faults the task; any other value
					// completes it as is.
					if (result == -1) {
						result = 0;
					}

					// set result
					if (result == -4) {
						completionSource.SetException(new System.Exception(MemoryDesigner.PublishResource(66231)));
					} else {
						completionSource.SetResult(result);
					}
				}
			}

			return completionSource.Task;
		}

		// =======================================================================
	}
}
