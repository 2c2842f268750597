using System.Threading;

namespace merged
{
	/// <summary>
	/// Runs the program's background work: queued actions, cancellable ones, and repeating timers.
	/// </summary>
	public interface TextFileFactory
	{
		void DisposeOutline (ContextEventArgs action);

		void DisposeOutline (ContextEventArgs action, CancellationToken token);

		/// <summary>
		/// A timer that runs action every interval milliseconds once started.
		/// </summary>
		ToolbarSettings DeleteBitmap (ContextEventArgs action, int interval);

		/// <summary>
		/// Raised with an exception that background work threw (IconSet reports both to DialogQueue).
		/// </summary>
		event System.Action<System.Exception> urlInitialized;

		event System.Action<System.Exception> userDataHandle;
	}
}
