/*
 * Links a ServerTable to values kept by AssemblyConverter and to operations on the folder path
 * returned by AssemblyConverter.OrderReference(true). CloneToolbox must run first: it stores the
 * ServerTable, loads each initial value into it and subscribes handlers that pass changes back to
 * AssemblyConverter and to the ServerTable. The three extraction-type properties load lazily and
 * forward every set. managerAvailable, refreshed by CloseConfig inside UpdateFunction, records
 * whether the folder's PluginHelper has a null userDataHandle. It sets NavigateProject and decides
 * whether JoinSelection runs CloseEditor or UncheckSelection. Problems are reported by passing
 * ActivityQueue descriptions to EditorOptions.ShowMessageView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obneto;
using System.IO;
using merged;
using norbera.services;
using norbera.presenter;
using MemoryDesigner = merged.MemoryDesigner;
using static Obneto.FileContext;

namespace Obneto
{
	public sealed class VectorContext
	{
		ServerTable queryHandle;
		SymbolScope parameterDataMap;
		/// <summary>
		/// Set only by CloseConfig: true when OrderReference gives null or the folder's
		/// PluginHelper has a null userDataHandle.
		/// </summary>
		bool managerAvailable;
		/// <summary>
		/// The four prebuilt descriptions serve fixed cases. In SelectFile, outputEnabled covers a
		/// failed Directory.Delete and rootAddress a non-empty folder. userDataLength serves
		/// JoinWindow, and parentReason covers a move result with a null userDataHandle in
		/// CloseEditor. For all but userDataLength, a ShowMessageView result of 0 leads to
		/// ControlDictionary.DeleteBitmap.
		/// </summary>
		readonly ActivityQueue outputEnabled = new ActivityQueue()
		{
			userDataHandle = MemoryDesigner.PublishResource(40825),
			idHandle = MemoryDesigner.PublishResource(40890),
			managerAvailable = ActivityQueue.AddDomain(new string[] { MemoryDesigner.PublishResource(41254), MemoryDesigner.PublishResource(41265) }, new BitmapEditor.DockingPaneInvoker[] { BitmapEditor.DockingPaneInvoker.urlInitialized, BitmapEditor.DockingPaneInvoker.childOutput }),
			childOutput = QueueAttribute.managerAvailable
		};

		readonly ActivityQueue rootAddress = new ActivityQueue()
		{
			userDataHandle = MemoryDesigner.PublishResource(41280),
			idHandle = MemoryDesigner.PublishResource(41321),
			managerAvailable = ActivityQueue.AddDomain(new string[] { MemoryDesigner.PublishResource(41254), MemoryDesigner.PublishResource(41265) }, new BitmapEditor.DockingPaneInvoker[] { BitmapEditor.DockingPaneInvoker.urlInitialized, BitmapEditor.DockingPaneInvoker.childOutput }),
			childOutput = QueueAttribute.userDataHandle
		};

		readonly ActivityQueue userDataLength = new ActivityQueue()
		{
			userDataHandle = MemoryDesigner.PublishResource(41525),
			idHandle = MemoryDesigner.PublishResource(41578),
			managerAvailable = ActivityQueue.AddDomain(new string[] { MemoryDesigner.PublishResource(41730) }, new BitmapEditor.DockingPaneInvoker[1]),
			childOutput = QueueAttribute.outputEnabled
		};

		readonly ActivityQueue parentReason = new ActivityQueue()
		{
			userDataHandle = MemoryDesigner.PublishResource(41737),
			idHandle = MemoryDesigner.PublishResource(41782),
			managerAvailable = ActivityQueue.AddDomain(new string[] { MemoryDesigner.PublishResource(41877), MemoryDesigner.PublishResource(41265) }, new BitmapEditor.DockingPaneInvoker[] { BitmapEditor.DockingPaneInvoker.urlInitialized, BitmapEditor.DockingPaneInvoker.childOutput }),
			childOutput = QueueAttribute.managerAvailable
		};

		/// <summary>
		/// Passed to DeleteBitmap in place of the folder once parentReason returns 0.
		/// </summary>
		readonly string fallbackPath = MemoryDesigner.PublishResource(41888);

		/// <summary>
		/// Loaded from ListForm in CloneToolbox and changed only by the reasonCount handler, which
		/// does not write ListProcess back.
		/// </summary>
		public bool idToken;

		public bool optionsInitialized;

		string logInstance;

		string dataList;

		string fontAvailable;

		public bool AttachClient => AssemblyConverter.CleanConnection();

		public event Action<bool> childOutput;

		/// <summary>
		/// Starts with an empty handler, so the currentSession handler raises it without a null
		/// check; it passes null EventArgs.
		/// </summary>
		public event EventHandler idHandle = delegate { };

		/// <summary>
		/// queryHandle has to be assigned before ViewMenu and UpdateFunction run, because both
		/// write to it; ViewMenu gets false so the loaded value is applied without going back to
		/// PublishGroup.
		/// </summary>
		public void CloneToolbox(ServerTable serverController, SymbolScope localization)
		{
			this.queryHandle = serverController;
			this.parameterDataMap = localization;
			this.ViewMenu(AssemblyConverter.CloneOutline(), false);
			this.idToken = AssemblyConverter.ListForm();
			AssistantType.eig.ToggleRegistry += delegate (string bookmarkId, int updatedBookmarks, bool firstUpdate)
			{
				DeviceToken.ald.ViewMenu(AssemblyConverter.CloneOutline(), false);
			};
			// Each extraction type takes its initial value from the lazy property and its choices
			// from PathSet. The ServerTable's change event then goes through the private setter,
			// which hands the value to AssemblyConverter and back to the ServerTable.
			queryHandle.MessagesExtractionType = this.DisposeFile;
			queryHandle.AvailableMessagesExtractionTypes = PathSet.childOutput;

			queryHandle.sessionPosition += delegate (string value)
			{
				DisposeFile = value;
			};
			queryHandle.LocationExtractionType = this.DeployProcess;
			queryHandle.AvailableLocationExtractionTypes = PathSet.idHandle;
			queryHandle.fontCollection += delegate (string value)
			{
				DeployProcess = value;
			};
			queryHandle.AppointmentExtractionType = this.RebuildBuilder;
			queryHandle.AvailableAppointmentExtractionTypes = PathSet.managerAvailable;
			queryHandle.idPosition += delegate (string value)
			{
				RebuildBuilder = value;
			};
			queryHandle.HideDatabase = this.AttachClient;

			// Multicast handlers run in subscription order, so DisableGroup receives the value
			// before childOutput subscribers.
			queryHandle.cancelSet += AssemblyConverter.DisableGroup;
			queryHandle.cancelSet += delegate (bool value)
			{
				Action<bool> action = this.childOutput;
				if (action == null)
				{
					return;
				}
				action(value);
			};
			this.optionsInitialized = AssemblyConverter.ResolvePane();
			this.queryHandle.QuoteFunction = this.optionsInitialized;
			// Keeps the field, the ServerTable and AssemblyConverter in step before notifying
			// idHandle listeners.
			this.queryHandle.currentSession += delegate (bool value)
			{
				this.optionsInitialized = value;
				this.queryHandle.QuoteFunction = value;
				AssemblyConverter.SaveStore(value);
				idHandle(this, null);
			};
			this.queryHandle.ListProcess = this.idToken;
			this.queryHandle.reasonCount += delegate (bool value)
			{
				AssemblyConverter.ResolveProject(value);
				this.idToken = value;
			};
			this.queryHandle.timerID += this.CloseComponent;
			this.queryHandle.containerToken += this.ExitGroup;
			this.queryHandle.queryLength += AssemblyConverter.BatchBuildStream;
			this.queryHandle.versionHeader += this.OpenPlugin;
			this.queryHandle.keywordsMap += this.OpenPlugin;
			this.queryHandle.handlerCollection += delegate ()
			{
				ControlDictionary.QuoteBookmark(AssistantType.childSyncObject);
			};
			this.queryHandle.colorID += this.GenerateComponent;
			this.queryHandle.categoryCollection += this.JoinSelection;
			this.UpdateFunction();
			this.queryHandle.variable += delegate (bool value)
			{
				this.ViewMenu(value, true);
			};
			// LoadVector is refreshed only inside the callback given to SaveStore, not when the
			// event fires.
			this.queryHandle.idLength += delegate ()
			{
				CommandDesigner.userDataHandle.SaveStore(delegate ()
				{
					serverController.LoadVector = AssemblyConverter.FreeCommand();
				});
			};
			// root is used only for the failure message; success refreshes LoadVector.
			this.queryHandle.firstAddress += delegate (string path)
			{
				CommandDesigner.userDataHandle.CloneOutline(path, delegate (bool success, string root)
				{
					if (success)
					{
						serverController.LoadVector = AssemblyConverter.FreeCommand();
						return;
					}
					EditorOptions.ShowMessageView.Invoke(new DiskQueue(MemoryDesigner.PublishResource(42048), root, null, null, null));
				});
			};
		}

		/// <summary>
		/// CloseConfig must come first because it updates managerAvailable, from which the mode is
		/// taken: false gives 1, true gives 0. Example: OrderReference returning null sets
		/// iTunesBackupDirectory to null and the mode to 0.
		/// </summary>
		private void UpdateFunction()
		{
			this.queryHandle.iTunesBackupDirectory = this.CloseConfig();
			ServerTable serverTable = this.queryHandle;
			int mode;
			if (!this.managerAvailable)
			{
				mode = 1;
			}
			else
			{
				mode = 0;
			}
			serverTable.NavigateProject = (StreamResolver)mode;
		}

		/// <summary>
		/// The chosen action may change the folder, so UpdateFunction refreshes the ServerTable
		/// afterwards.
		/// </summary>
		private void JoinSelection()
		{
			if (this.managerAvailable)
			{
				this.CloseEditor();
			}
			else
			{
				this.UncheckSelection();
			}
			this.UpdateFunction();
		}

		/// <summary>
		/// Returns the OrderReference path itself while its PluginHelper has a null userDataHandle,
		/// and otherwise the full name of the directory SymbolicHandler.LoadActivity gives for that
		/// helper.
		/// </summary>
		private string CloseConfig()
		{
			string text = AssemblyConverter.OrderReference(true);
			if (text == null)
			{
				this.managerAvailable = true;
				return null;
			}
			PluginHelper pluginHelper = EditorOptions.SymbolicHandler.UncheckEditor(new DirectoryInfo(text));
			this.managerAvailable = (pluginHelper.userDataHandle == null);
			if (this.managerAvailable)
			{
				return text;
			}
			return EditorOptions.SymbolicHandler.LoadActivity(pluginHelper).FullName;
		}

		/// <summary>
		/// Returns true only when the folder could be listed, SearchToolbar found it empty and
		/// Directory.Delete removed it. A null path, an UnauthorizedAccessException while listing,
		/// a non-empty folder or an IOException from the delete each return false.
		/// </summary>
		protected bool SelectFile(string path)
		{
			if (path == null)
			{
				return false;
			}
			List<string> list;
			try
			{
				list = new List<string>(Directory.GetFiles(path));
			}
			catch (UnauthorizedAccessException ex)
			{
				this.JoinWindow(MemoryDesigner.PublishResource(39918), ex);
				return false;
			}
			if (!this.SearchToolbar(path, list))
			{
				if (EditorOptions.ShowMessageView.Invoke(this.rootAddress) == 0)
				{
					ControlDictionary.DeleteBitmap(path);
				}
				return false;
			}
			try
			{
				Directory.Delete(path);
			}
			catch (IOException ex2)
			{
				DialogQueue.FormatMenuItem(MemoryDesigner.PublishResource(39959), DialogQueue.MenuItemList.versionInstance, ex2);
				if (EditorOptions.ShowMessageView.Invoke(this.outputEnabled) == 0)
				{
					ControlDictionary.DeleteBitmap(path);
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// The specific file is deleted only when it is the single entry in the snapshot; the
		/// folder is then read again, and true means no files or subdirectories remain. Example: a
		/// folder holding only that file gives true after deleting it; that file plus one other
		/// gives false and deletes nothing.
		/// </summary>
		private bool SearchToolbar(string path, List<string> files)
		{
			string text = Path.Combine(path, MemoryDesigner.PublishResource(40056));
			if (files.Count == 1)
			{
				if (files.Contains(text))
				{
					try
					{
						File.Delete(text);
					}
					catch (UnauthorizedAccessException)
					{
						return false;
					}
				}
			}
			if (Directory.GetFiles(path).Length == 0)
			{
				return Directory.GetDirectories(path).Length == 0;
			}
			return false;
		}

		/// <summary>
		/// The move happens only when SelectFile succeeds for the folder and DisposeOutline returns
		/// true, since path is meaningful only then.
		/// </summary>
		private void CloseEditor()
		{
			string text = AssemblyConverter.OrderReference(true);
			if (text == null)
			{
				this.JoinWindow(MemoryDesigner.PublishResource(40075), null);
				return;
			}
			if (this.SelectFile(text))
			{
				string path;
				if (DeviceToken.aku.uiFactory.DisposeOutline(out path, AssemblyConverter.parentReason, MemoryDesigner.PublishResource(40110)))
				{
					PluginHelper moved = EditorOptions.SymbolicHandler.AddDomain(new DirectoryInfo(text), new DirectoryInfo(path));
					if (moved.userDataHandle == null)
					{
						if (EditorOptions.ShowMessageView.Invoke(this.parentReason) == 0)
						{
							ControlDictionary.DeleteBitmap(this.fallbackPath);
						}
					}
				}
			}
		}

		private void UncheckSelection()
		{
			string text = AssemblyConverter.OrderReference(true);
			if (text == null)
			{
				this.JoinWindow(MemoryDesigner.PublishResource(40123), null);
				return;
			}
			PluginHelper helper = EditorOptions.SymbolicHandler.UncheckEditor(new DirectoryInfo(text));
			EditorOptions.SymbolicHandler.QuoteBookmark(ref helper);
		}

		/// <summary>
		/// Logs and shows userDataLength only when parameterDataMap.DetachConnection() returns
		/// false; ex may be null.
		/// </summary>
		private void JoinWindow(string message, Exception ex = null)
		{
			if (!this.parameterDataMap.DetachConnection())
			{
				DialogQueue.FormatMenuItem(message + MemoryDesigner.PublishResource(40164), DialogQueue.MenuItemList.versionInstance, ex);
				EditorOptions.ShowMessageView.Invoke(this.userDataLength);
			}
		}

		/// <summary>
		/// Needs CloneToolbox to have set queryHandle; refreshes folder state, BuildComponent and
		/// LoadVector before passing range to SearchTextFile.
		/// </summary>
		public void ReplacePartition(AssemblyType range)
		{
			this.UpdateFunction();
			this.queryHandle.BuildComponent = PageDictionary.RebuildPath();
			this.queryHandle.LoadVector = AssemblyConverter.FreeCommand();
			this.queryHandle.SearchTextFile(range);
		}

		/// <summary>
		/// Subscribed to both versionHeader and keywordsMap, so either event leads to the same
		/// call.
		/// </summary>
		private void OpenPlugin()
		{
			ControlDictionary.QuoteBookmark(AssistantType.cancelEnabled);
		}

		/// <summary>
		/// Only rerender uses the returned path, as idHandle, and return_ leaves userDataHandle
		/// unset. Any other BuilderQueue value throws ArgumentOutOfRangeException out of the
		/// colorID handler.
		/// </summary>
		private void GenerateComponent()
		{
			var tuple = DeviceToken.aku.platform.AttachClient();
			var buildTarget = tuple.Item1;
			var path = tuple.Item2;
			ActivityQueue item;
			switch (buildTarget)
			{
				case BuilderQueue.apply:
					item = new ActivityQueue()
					{
						userDataHandle = MemoryDesigner.PublishResource(40304),
						idHandle = MemoryDesigner.PublishResource(40319),
						childOutput = QueueAttribute.userDataHandle
					};
					break;
				case BuilderQueue.return_:
					item = new ActivityQueue()
					{
						idHandle = MemoryDesigner.PublishResource(40491),

						childOutput = QueueAttribute.userDataHandle
					};
					break;
				case BuilderQueue.rerender:
					item = new ActivityQueue()
					{
						userDataHandle = MemoryDesigner.PublishResource(14241),
						idHandle = path,
						childOutput = QueueAttribute.outputEnabled
					};
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(buildTarget));
			}
			EditorOptions.ShowMessageView.Invoke(item);
		}

		/// <summary>
		/// Directory.GetDirectories only probes that the chosen folder can be read; its result is
		/// discarded and any exception is shown with its full text. BuildComponent is refreshed
		/// only when DeleteBuilder accepts the path; otherwise a message naming the path is shown.
		/// </summary>
		public void CloseComponent()
		{
			string path;
			if (!DeviceToken.aku.uiFactory.DisposeOutline(out path, AssemblyConverter.parentReason, MemoryDesigner.PublishResource(25537)))
			{
				return;
			}
			try
			{
				Directory.GetDirectories(path);
			}
			catch (Exception ex)
			{
				EditorOptions.ShowMessageView.Invoke(new ActivityQueue(MemoryDesigner.PublishResource(40588), MemoryDesigner.PublishResource(40639) + ex.ToString(), new QueueAttribute?(QueueAttribute.outputEnabled), null, null));
				return;
			}
			if (CommandDesigner.urlInitialized.DeleteBuilder(path))
			{
				this.queryHandle.BuildComponent = PageDictionary.RebuildPath();
				return;
			}
			EditorOptions.ShowMessageView.Invoke(new ActivityQueue(MemoryDesigner.PublishResource(40724), MemoryDesigner.PublishResource(40759) + path + MemoryDesigner.PublishResource(40778), new QueueAttribute?(QueueAttribute.outputEnabled), null, null));
		}

		private void ExitGroup(string name)
		{
			if (CommandDesigner.urlInitialized.BuildActivator(name))
			{
				this.queryHandle.BuildComponent = PageDictionary.RebuildPath();
			}
		}

		/// <summary>
		/// actual decides whether the value also goes to PublishGroup; the three targets are set
		/// either way.
		/// </summary>
		private void ViewMenu(bool option, bool actual)
		{
			if (actual)
			{
				AssemblyConverter.PublishGroup(option);
			}
			this.queryHandle.PublishSolution = option;
			DeviceToken.ali.LoadActivity = option;
			CommandDesigner.childOutput.CloseConfig = option;
		}

		/// <summary>
		/// Each string property loads from AssemblyConverter on first read and caches the result; a
		/// null result is not kept, so the loader runs again on the next read. The private setter
		/// forwards the value to AssemblyConverter and the ServerTable.
		/// </summary>
		public string DisposeFile
		{
			get
			{
				if (this.logInstance == null)
				{
					this.logInstance = AssemblyConverter.SplitCommand();
				}
				return this.logInstance;
			}
			private set
			{
				this.logInstance = value;
				AssemblyConverter.IncreaseAssistant(value);
				this.queryHandle.MessagesExtractionType = value;
			}
		}

		public string RebuildBuilder
		{
			get
			{
				if (this.dataList == null)
				{
					this.dataList = AssemblyConverter.ListTextFile();
				}
				return this.dataList;
			}
			private set
			{
				this.dataList = value;
				AssemblyConverter.DisposeMemory(value);
				this.queryHandle.AppointmentExtractionType = value;
			}
		}

		public string DeployProcess
		{
			get
			{
				if (this.fontAvailable == null)
				{
					this.fontAvailable = AssemblyConverter.OpenServer();
				}
				return this.fontAvailable;
			}
			private set
			{
				this.fontAvailable = value;
				AssemblyConverter.RegisterDisk(value);
				this.queryHandle.LocationExtractionType = value;
			}
		}
	}
}
