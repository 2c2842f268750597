/*
 * Runs work off the calling thread and reports its failures. LoadActivity starts an action with
 * Task.Run; only if the action faults does it go through SelectionTable.DeleteBitmap to
 * UncheckQueue. UncheckQueue raises urlInitialized, or throws when no handler is subscribed. The
 * class also drives a Breakpad client, both to trigger a failure and to write a dump whose file it
 * then looks up. The RegistryScope members expose the same operations.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BreakpadClientSharp;

namespace merged
{
    public sealed class StubManager : TextFileFactory, RegistryScope
    {
		/// <summary>
		/// This receives the AggregateException of each faulted action that was not cancelled.
		/// RegistryScope.FormatMenuItem subscribes here.
		/// </summary>
		public event Action<Exception> urlInitialized;
		public event Action<Exception> userDataHandle;
	
		public void DisposeOutline(ContextEventArgs action)
		{
			DisposeOutline(action, CancellationToken.None);
		}
	
		/// <summary>
		/// The task from LoadActivity is not awaited, so failures arrive only through UncheckQueue.
		/// </summary>
		public void DisposeOutline(ContextEventArgs action, CancellationToken token)
		{
			PathCollection closure=new PathCollection();
			closure.urlInitialized = action;
			var t = LoadActivity(new ContextEventArgs(() => { closure.urlInitialized(); }), token);
		}
	
		public Task LoadActivity(ContextEventArgs action, CancellationToken token=default(CancellationToken))
		{
			ReferenceList state=new ReferenceList();
			state.urlInitialized = action;
			state.userDataHandle = this;
			// With OnlyOnFaulted, the continuation runs only for a faulted task. After success or
			// cancellation the continuation is itself cancelled, so the returned Task ends
			// Canceled rather than completed. ExecuteSynchronously runs it on the thread that
			// finished the action.
			return Task.Run(() => { state.urlInitialized(); }, token).ContinueWith(delegate(Task task)
			                                         {
				                                         SelectionTable.DeleteBitmap(delegate
				                                         {
					                                         IconSerializer handler=new IconSerializer();
					                                         handler.userDataHandle = state;
					                                         handler.urlInitialized = task;
					                                         handler.userDataHandle.userDataHandle.UncheckQueue(handler.urlInitialized);
				                                         });
			                                         }, TaskContinuationOptions.OnlyOnFaulted | TaskContinuationOptions.ExecuteSynchronously | TaskContinuationOptions.AttachedToParent);
		}
	
		public void UncheckQueue(Task task)
		{
			// task must be faulted, because task.Exception is read without a null check.
			// Cancellation faults are dropped without notice.
			if (task.Exception.GetBaseException() is OperationCanceledException)
				return;

			if (urlInitialized != null)
				urlInitialized(task.Exception);
			else
			{
				// With no subscriber, the failure is thrown again here, wrapped with the original
				// as its inner exception, wherever SelectionTable.DeleteBitmap runs this.
				throw new Exception(strings_Default.UncheckEditor_locales_app_en_json_Add1,task.Exception);
			}
		}
	
		/// <summary>
		/// This blocks the calling thread for the given time; on the main thread, the UI stops
		/// responding meanwhile.
		/// </summary>
		public void QuoteBookmark(int milliseconds)
		{
			Thread.Sleep(milliseconds);
		}
	
		public ToolbarSettings DeleteBitmap (ContextEventArgs action, int interval) 
		{
			return new ComponentQueue(action, interval);
		}
	
		public void AddDomain()
		{
			BreakpadClientSharp.BreakpadClient client=new BreakpadClientSharp.BreakpadClient();
			client.Triggerfailure();
		}
	
		public string UncheckEditor()
		{
			TaskCompletionSource<string> dumpId=new TaskCompletionSource<string>();
			BreakpadClientSharp.BreakpadClient client=new BreakpadClientSharp.BreakpadClient();
			string folder = EditorOptions.CheckPage();
			// Dump reports the new dump's id through SetResult.
			client.Dump(folder, dumpId.SetResult);
			var files = Directory.EnumerateFiles(folder, "desktop-*with-*-dump.dmp");
			// EnumerateFiles is lazy, so the folder is listed only here, after Dump has returned.
			// dumpId.Task.Result blocks until the id is set. If no file matches the pattern, the
			// predicate never runs and null returns without waiting.
			return files.FirstOrDefault(s => s.Contains(dumpId.Task.Result));
		}
		
		// The thread handler's fuller form (RegistryScope), as the start-up hands it on.
		event Action<Exception> RegistryScope.FormatMenuItem { add { urlInitialized += value; } remove { urlInitialized -= value; } }

		event Action<Exception> RegistryScope.ConnectLine { add { userDataHandle += value; } remove { userDataHandle -= value; } }

		/// <summary>
		/// The interface members turn a LineLayout into a ContextEventArgs where needed and forward
		/// to the public methods above.
		/// </summary>
		void RegistryScope.CheckPage(LineLayout action) { DisposeOutline(new ContextEventArgs(action)); }

		Form RegistryScope.SelectXmlFile(LineLayout action, int milliseconds) { return new ComponentQueue(new ContextEventArgs(action), milliseconds); }

		string RegistryScope.GenerateDockingPane() { return UncheckEditor(); }

		void RegistryScope.ReduceGroup() { AddDomain(); }

		private sealed class PathCollection
		{
			public ContextEventArgs urlInitialized;
			internal void PublishResource()
			{
				urlInitialized();
			}
		}
		
		private sealed class ReferenceList
		{
			public ContextEventArgs urlInitialized;
			public StubManager userDataHandle;
			internal void DisposeOutline()
			{
				urlInitialized();
			}
			
			/// <summary>
			/// This follows the same route as LoadActivity's continuation: the faulted task reaches
			/// the owner's UncheckQueue through SelectionTable.
			/// </summary>
			internal void QuoteBookmark(Task task)
			{
				SelectionTable.DeleteBitmap(delegate
				                                         {
					                                         IconSerializer handler=new IconSerializer();
					                                         handler.userDataHandle = this;
					                                         handler.urlInitialized = task;
					                                         handler.userDataHandle.userDataHandle.UncheckQueue(handler.urlInitialized);
				                                         });
			}
			
		}
		
		/// <summary>
		/// Pairs a task with the ReferenceList whose owning StubManager receives it in
		/// UncheckQueue.
		/// </summary>
		private sealed class IconSerializer
		{
			public Task urlInitialized;
			public ReferenceList userDataHandle;
			internal void DisposeOutline()
			{
				userDataHandle.userDataHandle.UncheckQueue(urlInitialized);
			}
			
		}
    }
}
