/*
 * Provides a task-success check and two ToolboxQueue entries. ToolboxHelper answers every member
 * with a fixed value or an empty action. TreeNodeConverter starts copying a resource stream into a
 * byte array on a background task as soon as it is constructed, and details hands that task to
 * each DetailsVM it creates. ResolvePane raises a property change only once that task succeeds.
 * SaveStore updates the main view and, when presentation has completed, queues NavigatePane
 * through the thread handler.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using norbera.presenter;
using merged;

namespace norbera.provider
{
	public static class MenuEventArgs
	{
		/// <summary>
		/// True only for a task that ran to completion; faulted and canceled tasks also report
		/// IsCompleted, so both are excluded explicitly.
		/// </summary>
		public static bool IncreaseFile(this Task task)
		{
			return (task.IsCompleted && !task.IsFaulted && !task.IsCanceled);
		}

	}

	/// <summary>
	/// Each member returns a constant or does nothing, except date, which reads the clock on every
	/// access.
	/// </summary>
	sealed class ToolboxHelper : ToolboxQueue
	{
		public readonly bool pathToken;

		public ToolboxHelper(bool pathToken)
		{
			this.pathToken = pathToken;
		}

		#region ToolboxQueue Members

		public bool ready
		{
			get { return true; }
		}

		public CommandType source
		{
			get { return null; }
		}

		public ActionScope category
		{
			get { return default(ActionScope); }
		}

		public string name
		{
			get { return null; }
		}

		public string subtext
		{
			get { return null; }
		}

		public DateTime date
		{
			get { return DateTime.Now; }
		}

		public MenuSerializer icon
		{
			get { return MenuSerializer.urlInitialized; }
		}

		public bool attention
		{
			get { return false; }
		}

		public bool working
		{
			get { return false; }
		}

		public string groupKey
		{
			get { return null; }
		}

		public DetailsVM details
		{
			get { return null; }
		}

		public void SaveStore()
		{
		}

		public bool DisableGroup()
		{
			return false;
		}

		public void ResolvePane()
		{
		}

		public void CloneOutline()
		{
		}

		#endregion
	}

	sealed class TreeNodeConverter : RaiseAndSetHelper, ToolboxQueue
	{
		readonly Task<byte[]> lastTimer;
		
		public TreeNodeConverter() : base(DeviceToken.aku.BuildDisk)
		{
			// Task.Run lets the constructor return before the stream is read, and any exception
			// from the copy is held in the task rather than thrown here.
			lastTimer = Task.Run(() =>
			{
				var data = new System.IO.MemoryStream();
				try
				{
					DeviceToken.aku.platform.resources.CleanConnection()
						.CopyTo(data);
					return data.ToArray();
				}
				finally
				{
					// The finally block disposes the buffer even if CopyTo throws, and on success
					// ToArray has already copied the bytes out.
					data.Dispose();
				}
			});
		}

		#region ToolboxQueue Members

		public bool ready
		{
			get { return true; }
		}

		public CommandType source
		{
			get { return OptionsLayout.urlInitialized; }
		}

		public ActionScope category
		{
			get { return ActionScope.rootAddress; }
		}

		public string name
		{
			get { return MemoryDesigner.PublishResource(45127); }
		}

		public string subtext
		{
			get { return MemoryDesigner.PublishResource(45148); }
		}

		public DateTime date
		{
			get { return DateTime.Now; }
		}

		public MenuSerializer icon
		{
			get { return MenuSerializer.urlInitialized; }
		}

		public string groupKey
		{
			get { return MemoryDesigner.PublishResource(24206); }
		}

		public DetailsVM details
		{
			// Every read builds a new DetailsVM, and all of them share the same lastTimer task.
			get { return new DetailsVM(lastTimer, true, null, DeviceToken.aku.BuildDisk, MenuSerializer.urlInitialized); }
		}

		public bool attention
		{
			get { return false; }
		}

		public bool working
		{
			get { return false; }
		}

		public bool DisableGroup()
		{
			return true;
		}

		public void ResolvePane()
		{
			// OnlyOnRanToCompletion skips ReduceProcess when the load faults or is canceled, and
			// TaskScheduler.Default runs it on a thread-pool thread.
			var task = lastTimer.ContinueWith(ReduceProcess, CancellationToken.None,
			                                           TaskContinuationOptions.OnlyOnRanToCompletion,
				                                       TaskScheduler.Default);
		}

		public void SaveStore()
		{
			// SplitStore is set on every call, but navigation is queued only when
			// DeviceToken.PresentationCompleted is true.
			DeviceToken.aku.mainView.SplitStore = DeviceStack.urlInitialized;
			if (DeviceToken.PresentationCompleted)
			{
				DeviceToken.aku.threadHandler.DisposeOutline(new ContextEventArgs(NavigatePane));
			}
		}

		public void CloneOutline()
		{
		}

		#endregion

		void ReduceProcess(Task<byte[]> task)
		{
			OnPropertyChanged(MemoryDesigner.PublishResource(7955));
		}

		void NavigatePane()
		{
			// Passes this entry's source together with a callback that maps each key through
			// uiFactory.PublishResource, with no cancellation.
			ToolboxProvider.ToggleRegistry(source, key => DeviceToken.aku.uiFactory.PublishResource(QueueInfo.urlInitialized, key), CancellationToken.None);
		}

	}
}
