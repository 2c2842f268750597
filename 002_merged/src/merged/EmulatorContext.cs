/*
 * A view controller for a file tree. It passes tree, popup-menu and bottom-link events on as its
 * own events, switches between the tree and a wait spinner, and keeps a status line showing the
 * selected and total counts. Selection changes reach FreeCommand, which reads both counts from
 * entryArray, reloads the tree and rewrites the count text, and then CleanConnection redraws the
 * bottom link. DeployProcess runs from AwakeFromNib and must come before any interface method,
 * because it captures entryArray. Filter runs started from the bottom link share idleSource, so
 * that a newer run cancels the pending refresh of an older one.
 */
using AppKit;
using Foundation;

using System;
using System.Text;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;

using norbera.presenter;

namespace merged
{
	[Register ("ExpertModeTabController")]
	public sealed class EmulatorContext : NSViewController, PluginInvoker
	{
		#region Interface
		/// <summary>
		/// Unchecks through the data source, then refreshes. CancellationToken.None means this
		/// refresh can never be skipped.
		/// </summary>
		public void CloseComponent()
		{
			entryArray.UncheckEditor();
			FreeCommand(CancellationToken.None);
		}

		public void BuildActivator(SolutionInfo reason)
		{
			entryArray.UpdateMethod(reason, true);
		}

		/// <summary>
		/// Each item is updated with false, and the tree is refreshed once after the loop rather
		/// than once per item. An empty array still causes the refresh.
		/// </summary>
		public void ExitGroup(SolutionInfo[] container)
		{
			foreach (SolutionInfo each in container) {
				entryArray.UpdateMethod(each, false);
			}
			entryArray.TestBuilder(null);
			FreeCommand(CancellationToken.None);
		}

		/// <summary>
		/// The three stored flags outlive this call, and propStoreDisposed (canAdd) later decides
		/// what SaveStore returns. The menu items are changed inside the delegate passed to
		/// SelectionTable.DeleteBitmap.
		/// </summary>
		public void GenerateComponent(bool canReplace, bool canAdd, bool canDelete, bool canViewPlist, bool canDeleteFolder, bool canOpen)
		{
			previousWindow = canReplace;
			propStoreDisposed = canAdd;
			currentId = canDelete;

			SelectionTable.DeleteBitmap(delegate {
				var popup = fileTree.Menu as ServerLayout;
				popup.AddFiles.Enabled = canAdd;
				popup.AddFile.Enabled = canAdd;
				popup.ReplaceFile.Enabled = canReplace;
				popup.DeleteFile.Enabled = canDelete;
				popup.OpenFile.Enabled = canOpen;
				popup.ViewPlist.Enabled = canViewPlist;
				popup.DeleteFolder.Enabled = canDeleteFolder;
			});
		}

		/// <summary>
		/// With true, the tree and link are hidden, the indicator and label are shown, and
		/// extraction is disabled. With false, only visibility and animation are restored:
		/// btnExtract is re-enabled solely by FreeCommand when the selection is above zero.
		/// </summary>
		public void ViewMenu(bool showSpinner)
		{
			SelectionTable.DeleteBitmap(delegate {
				fileTree.Hidden = showSpinner;
				pbxTicker.Hidden = !showSpinner;
				lblWait.Hidden = !showSpinner;
				bottomLink.Hidden = showSpinner;
				if (showSpinner) {
					btnExtract.Enabled = false;
					pbxTicker.StartAnimation(this);
				} else {
					pbxTicker.StopAnimation(this);
				}
			});
		}
		#endregion

		#region Custom

		/// <summary>
		/// Data source of fileTree, captured in DeployProcess; it supplies the selected and total
		/// counts.
		/// </summary>
		private EditorQueue entryArray;
		/// <summary>
		/// Last filter value taken from the bottom link. A repeat of the same value is ignored
		/// until the worker clears it.
		/// </summary>
		private string filterRow;
		private CancellationTokenSource idleSource;

		private bool previousWindow;
		private bool propStoreDisposed;
		private bool currentId;

		/// <summary>
		/// Null until the first FreeCommand runs. StringBuilder.Append then adds nothing for it in
		/// CleanConnection.
		/// </summary>
		private string selectedCountText;

		#region Startup
		public EmulatorContext(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public EmulatorContext(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		public EmulatorContext() : base(MemoryDesigner.PublishResource(138451), NSBundle.MainBundle)
		{
			Initialize();
		}
		#endregion

		#region UI management
		private void Initialize()
		{
		}
		#endregion

		/// <summary>
		/// Every layout pass redraws the link text with the animated pieces included.
		/// </summary>
		public override void ViewDidLayout()
		{
			base.ViewDidLayout();

			CleanConnection(true);
		}

		public ExpertModeTab RebuildBuilder
		{
			get { return (ExpertModeTab)base.View; }
		}

		public override void AwakeFromNib()
		{
			base.AwakeFromNib();

			DeployProcess();
		}

		/// <summary>
		/// entryArray is read from the tree before any handler is attached, because those handlers
		/// end in FreeCommand, which uses it.
		/// </summary>
		private void DeployProcess()
		{
			// store original dataSource
			entryArray = fileTree.DataSource as EditorQueue;
			
			// custom events
			fileTree.UpdateWrapper  += ToggleActivator;
			fileTree.RefreshUI += RebuildPath;
			fileTree.Log += ResolvePane;
			fileTree.InterfaceResult = SaveStore;

			bottomLink.userDataHandle += DeleteBuilder;

			// custom popup menu
			var popup = (ServerLayout)fileTree.Menu;
			popup.ViewPlistClicked += ListForm;
			popup.AddFileClicked += ResolveProject;
			popup.ReplaceFileClicked += OpenServer;
			popup.DeleteFileClicked += RegisterDisk;
			popup.OpenFileClicked += SplitCommand;
			popup.DeleteFolderClicked += IncreaseAssistant;
			popup.CopyIPABundleIdClicked += ListTextFile;
		}
		#endregion

		#region Outlets
		[Outlet]
		private DockingPaneLayout bottomLink { get; set; }

		[Outlet]
		private NSButton btnExtract { get; set; }

		[Outlet]
		private BookmarkDictionary fileTree { get; set; }

		[Outlet]
		private NSTextField lblWait { get; set; }

		[Outlet]
		private NSProgressIndicator pbxTicker { get; set; }
		#endregion

		#region Uploading

		public event DeviceEditor Rebuild;
		public event DeviceEditor Completed;
		public event Action<BackupItemVM> Callback;
		public event FunctionAttribute FileReplaced;
		public event FunctionAttribute OutputFormatted;
		public event FunctionAttribute FileProvided;
		public event FunctionAttribute FileMissing;
		public event FunctionAttribute ExecObject;
		public event FunctionAttribute SortedName;
		public event FunctionAttribute Ended;
		public event FunctionAttribute Paused;
		public event FunctionAttribute OutputReady;
		public event TextFileAttribute SelectedObject;
		public event Action<string[]> Invoked;

		private void DeleteBuilder(string obj)
		{
			if (obj == filterRow)
				return;

			// cancel last stat workers
			filterRow = obj;
			// Cancelling the old source makes a FreeCommand still queued with the old token return
			// before reloading, so an older run cannot overwrite a newer display.
			idleSource?.Cancel(); idleSource?.Dispose();
			idleSource = new CancellationTokenSource();
			var token = idleSource.Token;

			btnExtract.Enabled = false;
			// Redraws the link without the optional pieces while the work runs.
			CleanConnection(false);
			EditorOptions.ThreadHandler.DisposeOutline(delegate {
				// Two resource strings choose true or false for UncheckQueue and which event
				// fires. Any other value only refreshes the display.
				if (obj == MemoryDesigner.PublishResource(138478)) {
					entryArray.UncheckQueue(true, token);
					Rebuild.Invoke();
				} else if (obj == MemoryDesigner.PublishResource(138511)) {
					entryArray.UncheckQueue(false, token);
					Completed.Invoke();
				}
				FreeCommand(token);
				// Clearing this lets the same link value be clicked again once the run has
				// finished.
				filterRow = null; // reset filter state
			});
		}

		[Action("Extract:")]
		private void CloneOutline(NSObject sender)
		{
			// Also ignores the action when it is invoked while the button is disabled.
			if (!btnExtract.Enabled) return;
			ExecObject.Invoke();
		}

		/// <summary>
		/// Releases the outlets. The null checks let repeated calls pass over ones already
		/// released.
		/// </summary>
		private void PublishGroup()
		{
			if (bottomLink != null) {
				bottomLink.Dispose();
				bottomLink = null;
			}

			if (btnExtract != null) {
				btnExtract.Dispose();
				btnExtract = null;
			}

			if (fileTree != null) {
				fileTree.Dispose();
				fileTree = null;
			}

			if (lblWait != null) {
				lblWait.Dispose();
				lblWait = null;
			}

			if (pbxTicker != null) {
				pbxTicker.Dispose();
				pbxTicker = null;
			}
		}

		#endregion

		#region NotifyPresenters

		private void OpenServer()
		{
			FileReplaced.Invoke ();
		}

		private void ResolveProject()
		{
			FileProvided.Invoke ();
		}

		private void ListForm()
		{
			OutputFormatted.Invoke ();
		}

		private void RegisterDisk()
		{
			FileMissing.Invoke ();
		}

		private void SplitCommand()
		{
			OutputReady.Invoke ();
		}

		private void IncreaseAssistant()
		{
			Ended.Invoke ();
		}

		private void ListTextFile()
		{
			Paused.Invoke ();
		}

		private void RebuildPath(OutlineContext group)
		{
			Callback.Invoke (group.Backup);
		}

		private void ToggleActivator(OutlineContext obj)
		{
			FreeCommand(CancellationToken.None);
		}

		private void DisposeMemory (string[] encrypters)
		{
			Invoked.Invoke (encrypters);
		}
		#endregion

		#region SimpleTable NSTableView Source
		/// <summary>
		/// Both counts are read before dispatching, so the delegate shows a snapshot. For example,
		/// selected 3 and total 10 format with 3 and 10 and enable the button; selected 0 disables
		/// it.
		/// </summary>
		private void FreeCommand(CancellationToken token)
		{
			int selected = entryArray.AddDomain;
			int total = entryArray.DeleteBitmap;
			SelectionTable.DeleteBitmap(delegate {
				// Skip this operation if the process has been interrupted
				if (token.IsCancellationRequested)
					return;

				fileTree.ReloadData(); 

				// update info display
				selectedCountStr = string.Format(MemoryDesigner.PublishResource(138546), selected, total, DeviceToken.Platform.FreeDevice(MemoryDesigner.PublishResource(19077)));
				
				// enable extract button
				btnExtract.Enabled = selected > 0;
				CleanConnection(true);
			});
		}

		private string selectedCountStr
		{
			get { return selectedCountText; }
			set { selectedCountText = value; }
		}

		/// <summary>
		/// Joins the count text, a separator, the first label, another separator and the second
		/// label. animate adds four extra pieces around the labels; false leaves them out.
		/// </summary>
		private void CleanConnection(bool animate)
		{
			var sb = new StringBuilder();
			sb.Append(selectedCountStr);
			sb.Append(MemoryDesigner.PublishResource(138300));
			if (animate) sb.Append(MemoryDesigner.PublishResource(138307));
			sb.Append(DeviceToken.Platform.FreeDevice(MemoryDesigner.PublishResource(138358)));
			if (animate) sb.Append(MemoryDesigner.PublishResource(118070));
			sb.Append(MemoryDesigner.PublishResource(138300));
			if (animate) sb.Append(MemoryDesigner.PublishResource(138377));
			sb.Append(DeviceToken.Platform.FreeDevice(MemoryDesigner.PublishResource(138430)));
			if (animate) sb.Append(MemoryDesigner.PublishResource(118070));

			bottomLink.AddDomain(sb.ToString(), null, false, NSTextAlignment.Left);
		}

		/// <summary>
		/// Yields nodes depth-first with each parent before its children. For example, root A with
		/// children B (whose child is D) and C yields A, B, D, C; a null root yields nothing.
		/// </summary>
		private IEnumerable<OutlineContext> CheckIntegrity(OutlineContext root)
		{
			if (root == null)
				yield break;

			yield return root;

			if (root.Children.Count > 0) {
				foreach (var child in root.Children) {
					foreach (var grandchild in CheckIntegrity (child)) {
						yield return grandchild;
					}
				}
			}
		}

		private void ResolvePane(TreeNodeSerializer loader)
		{
			// Flattens every node under the loader's top nodes. Distinct drops a backup reached
			// through several nodes.
			BackupItemVM[] urls = loader.TreeNodes.SelectMany (CheckIntegrity).Select (node => node.Backup).Distinct ().ToArray ();
			loader.HasItems = urls.Length > 0;

			string[] rawArgs = null;
			SelectionLayout selection = null;
			// On its first call it raises SelectedObject and blocks on Task.Result until the
			// handler's callback sets the result, then caches the URLs. Later calls return the
			// cache. Emit, InterfaceResult and Action all use the selection set here, so this must
			// run first.
			loader.ReturnItems = delegate {
				if (rawArgs != null)
					return rawArgs;

				var task = new TaskCompletionSource <SelectionLayout>();
				SelectedObject.Invoke (urls, progress => task.SetResult (progress));
				selection = task.Task.Result;
				return rawArgs = selection.urlInitialized.ToArray ();
			};
			// Runs the selection's handler before continuing with next, both inside the delegate
			// passed to DisposeOutline.
			loader.Emit = (next) => DeviceToken.aku.threadHandler.DisposeOutline(delegate {
				selection.userDataHandle ();
				next ();
			});
			loader.InterfaceResult = (loaded) => selection.childOutput (loaded);
			loader.Action = () => selection.idHandle ();
		}
		#endregion

		/// <summary>
		/// Returns DisposeMemory, which raises Invoked, only for a non-null node whose backup type
		/// is not variableHandle, and only when adding was allowed. Otherwise it returns null.
		/// </summary>
		private Action<string[]> SaveStore (OutlineContext reason)
		{
			if (reason == null || reason.Backup.type == NetworkOptions.variableHandle || !propStoreDisposed)
				return null;
			return DisposeMemory;
		}
	}
}
