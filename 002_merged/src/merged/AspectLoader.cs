using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using norbera.presenter;

namespace merged
{
	sealed class AspectLoader : RaiseAndSetHelper, ToolboxQueue
	{
		readonly Task<byte[]> lastTimer;
		public PathSettings activeWindow;
		AssistantHelper containerCollection;

		/// <summary>
		/// The picture starts loading on the thread pool as soon as the entry is built; the details
		/// (and the status text under the name) are built at once.
		/// </summary>
		public AspectLoader(PathSettings device) : base(DeviceToken.aku.BuildDisk)
		{
			activeWindow = device;
			lastTimer = Task.Run(() => DeviceToken.aku.platform.resources.ToggleRegistry);
			ClearOutline();
		}

		void ClearOutline()
		{
			// The status text must be set before ListForm runs, because the header is built from
			// propStoreDisposed.
			propStoreDisposed = ToolboxProvider.ToggleRegistry(details, activeWindow.outputHandle.FreeCommand);
			details = new DetailsVM(lastTimer, true, ListForm(), DeviceToken.aku.ToggleRegistry, icon);
			// True only on the first call, before a helper is assigned; later helpers' callbacks
			// skip the status refresh below.
			var isFirstHelper = containerCollection == null;
			containerCollection = new AssistantHelper(details, activeWindow.outputHandle);
			containerCollection.OpenPlugin(() => {
				if (!isFirstHelper)
					return;
				var portNames = ToolboxProvider.ToggleRegistry(details, activeWindow.outputHandle.FreeCommand);
				// Raise the change and rebuild the header only when the status text differs, so an
				// unchanged status causes no notification.
				if (propStoreDisposed != portNames) {
					propStoreDisposed = portNames;
					OnPropertyChanged(MemoryDesigner.PublishResource(3643));
					details.Header = ListForm();
				}
			});
		}

		DetailsHeader ListForm()
		{
			var valuesPtr = activeWindow.outputHandle;
			return DetailsHeader.CreateUSBDetailsHeader(valuesPtr, propStoreDisposed);
		}

		public event Action<ToolboxQueue> valuesLength;

		public bool ready => true;
		public bool attention => false;
		public bool working => false;

		public string name => activeWindow.outputHandle.ToggleActivator;
		string propStoreDisposed;
		/// <summary>
		/// Never null; empty until a status text is set.
		/// </summary>
		public string subtext => propStoreDisposed ?? "";

		public CommandType source => activeWindow;

		public DateTime date => DateTime.Now;
		public string groupKey => activeWindow.outputHandle.CleanConnection;
		public ActionScope category => ActionScope.userDataLength;

		public MenuSerializer icon => MenuSerializer.managerAvailable;
		DetailsVM dataList;
		public DetailsVM details {
			get { return dataList; }
			private set {
				dataList = value;
			}
		}

		public bool DisableGroup() => true;

		public void ResolvePane()
		{
			// Runs only if lastTimer completes successfully, on the thread pool; a faulted or
			// canceled task raises nothing.
			var resolvePane = lastTimer.ContinueWith(t => {
				ResolveProject(t);
			}, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
		}

		public void ListEditor() => activeWindow.CheckQueue();

		public void SaveStore()
		{
			ToolboxProvider.ToggleRegistry(activeWindow, DeviceToken.aku, details, MemoryDesigner.PublishResource(7457), UnregisterStore);
		}

		public void CloneOutline()
		{
		}

		void ResolveProject(Task<byte[]> a)
		{
			OnPropertyChanged(MemoryDesigner.PublishResource(7955));
		}

		void UnregisterStore(CancellationToken isExtracting)
		{
			// Captured once; the prompt title, message and last list are built only when the
			// device is untrusted at this point.
			var outputEnabled = activeWindow.outputHandle.Trusted;
			var valuesOffsetMap = DeviceToken.ala.alu;
			valuesOffsetMap.OrderPane(
				new List<TextFileList> { TextFileList.userDataHandle, TextFileList.outputEnabled },
				new List<PageLoader> { PageLoader.urlInitialized, ToolboxProvider.ToggleRegistry(activeWindow.outputHandle.DisableGroup), PageLoader.userDataHandle, PageLoader.childOutput, PageLoader.idHandle },
				!outputEnabled ? MemoryDesigner.PublishResource(15000) : null,
				!outputEnabled ? string.Format(MemoryDesigner.PublishResource(15039), activeWindow.outputHandle.SelectFile ? MemoryDesigner.PublishResource(15510) : MemoryDesigner.PublishResource(15499)) : null,
				() => {
					// When SelectFile is set, this only calls FreeBitmap and skips SearchToolbar
					// and the SaveStore restart.
					if (activeWindow.outputHandle.SelectFile) {
						DeviceToken.aku.platform.FreeBitmap();
						return;
					}
					activeWindow.outputHandle.SearchToolbar(null, isExtracting);
					// SaveStore passes UnregisterStore as its callback, so this runs the whole
					// flow again.
					SaveStore();
				}, !outputEnabled ? new List<TextFileList> { TextFileList.userDataHandle } : null);

			DeviceToken.ala.alt.OrderPane(PathStream.AddDomain, MemoryDesigner.PublishResource(8381),
				MemoryDesigner.PublishResource(15573));

			ToolboxProvider.ToggleRegistry(OptionsLayout.urlInitialized, s => DeviceToken.aku.uiFactory.PublishResource(QueueInfo.urlInitialized, s), isExtracting);
			ToolboxProvider.ToggleRegistry(activeWindow, s => DeviceToken.aku.uiFactory.PublishResource(QueueInfo.urlInitialized, s), isExtracting);

			// Reads Trusted again instead of reusing outputEnabled.
			if (activeWindow.outputHandle.Trusted) {
				BitmapTree.drz.FormatMenuItem(c => c.Invoke(MemoryDesigner.PublishResource(15715)));
				DeviceToken.aku.mainView.SplitStore = DeviceStack.idHandle;
				BitmapTree.drz.FormatMenuItem(c => c.Invoke(MemoryDesigner.PublishResource(15792)));
				DeviceToken.aku.mainView.SaveNetwork(false, null);
				BitmapTree.drz.FormatMenuItem(c => c.Invoke(MemoryDesigner.PublishResource(15863)));
				activeWindow.CopyDeployment(isExtracting);
				BitmapTree.drz.FormatMenuItem(c => c.Invoke(MemoryDesigner.PublishResource(15950)));
			} else {
				// Here SaveNetwork runs before SplitStore is set; the trusted branch sets
				// SplitStore first.
				DeviceToken.aku.mainView.SaveNetwork(false, null);
				DeviceToken.aku.mainView.SplitStore = DeviceStack.idHandle;
			}
		}
	}
}
