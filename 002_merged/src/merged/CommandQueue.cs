/*
 * Signs in to a remote store, keeps an encrypted per-toolbox secret between sessions, and
 * downloads a chosen backup's files into a local folder with progress, cancellation and error
 * reporting. LoadActivity runs on a worker task: it reuses a stored secret or gets a new one
 * through UncheckQueue, then UpdateMethod registers the loader under the toolbox id. FreeDevice
 * later looks up that loader by the backup's id, so sign-in must finish first. Failures from both
 * paths become StoreInfo values, and DescribeError turns them into a title and message using the
 * per-code errorHandlers table.
 */
using norbera.presenter;
using norbera.presenter.DataViewModels;
using norbera.provider;
using norbera.services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using QueueAttribute = norbera.services.QueueAttribute;
using DockingPaneScope = XnatExcelImport.BuildClient.Download.DockingPaneScope;

namespace merged {
	public sealed class CommandQueue {
		#region Base

		/// <summary>
		/// Volatile so the unlocked null check in UncheckEditor sees a fully built instance
		/// published by another thread.
		/// </summary>
		private static volatile CommandQueue instance;
		/// <summary>
		/// Signed-in loaders keyed by toolbox id; written by UpdateMethod under a lock on this
		/// dictionary and read by FreeDevice's Restore.
		/// </summary>
		private Dictionary<string, OutlineLoader> loaders;
		/// <summary>
		/// Reference point for the stored expiry: StoreSecret writes seconds elapsed since
		/// 1980-01-01 UTC.
		/// </summary>
		private DateTime epoch;
		public static string managerAvailable;
		/// <summary>
		/// Per-code overrides applied by DescribeError; codes absent here get the default title,
		/// completed message and Show = true.
		/// </summary>
		private Dictionary<StoreInfo.codes, ErrorHandling> errorHandlers;


		private CommandQueue() {
			this.epoch = new DateTime(1980, 1, 1);
			// TERMS_OF_SERVICE_UPDATE runs the message through CompleteMessage, as the default
			// does. NO_ACCESS_TO_PRODUCT uses an identity filter, so its raw message skips
			// CompleteMessage.
			this.errorHandlers = new Dictionary<StoreInfo.codes, ErrorHandling> {
				{StoreInfo.codes.TERMS_OF_SERVICE_UPDATE, new ErrorHandling {
					MessageFilter = CompleteMessage
				}},
				{StoreInfo.codes.LIMIT_REACHED, new LimitHandling()},
				{StoreInfo.codes.NO_ACCESS_TO_PRODUCT, new ErrorHandling {
					MessageFilter = s => s
				}}
			};
			this.loaders = new Dictionary<string, OutlineLoader>();
		}


		private static object instanceLock = new object();
		/// <summary>
		/// Double-checked locking: the lock is taken only while the instance is still null, and ??=
		/// inside it stops two racing threads from building two instances.
		/// </summary>
		public static CommandQueue UncheckEditor {
			get {
				if (CommandQueue.instance == null) {
					lock (instanceLock) {
						CommandQueue.instance ??= new CommandQueue();
					}
				}
				return CommandQueue.instance;
			}
		}

		#endregion
		#region GetAppInfo

		/// <summary>
		/// Returns at once; the work runs on Task.Run and reports only through the callbacks. With
		/// abort set and no usable secret, it calls onMessage(null, null, true) and stops instead
		/// of signing in again.
		/// </summary>
		public void LoadActivity(ToolboxAttribute toolbox, QueueType queueType, Func<ToolboxAttribute, List<DeploymentTable>, OutlineLoader, Task> onLoaded, Func<string, string, bool, Task> onMessage, Action onFinished, CancellationToken token, bool abort) {
			EditorOptions.Tracker.ConnectLine(MemoryDesigner.PublishResource(7444), MemoryDesigner.PublishResource(42774), "", -1);
			Task by = Task.Run(async () => {
				try {
					OutlineLoader loader = new OutlineLoader(DeviceToken.aku.uiFactory, onFinished);
					// A cached secret is tried first; if using it throws, DeployProcess is called
					// for this toolbox id and secret is cleared, so the fresh sign-in branch below
					// runs.
					SecureString secret = this.LoadSecret(toolbox);
					if (secret != null) {
						try {
							await loader.NavigateDisk(toolbox.urlInitialized, secret);
						} catch {
							AssemblyConverter.DeployProcess(toolbox.urlInitialized);
							secret = null;
						}
					}
					if (secret == null) {
						if (abort) {
							await onMessage(null, null, true);
							return;
						}
						await this.UncheckQueue(toolbox, queueType, loader);
					}
					await this.UpdateMethod(toolbox, loader, onLoaded);
				} catch (Exception ex) {
					// The store error may arrive directly or wrapped one level deep, so both
					// places are checked; the third onMessage argument is true only for
					// MFA_CANCELLED.
					ServerStack failure = ex.InnerException as ServerStack ?? ex as ServerStack;
					StoreInfo info = failure?.urlInitialized;
					if (info == null) {
						DialogQueue.FormatMenuItem(ex, DialogQueue.MenuItemList.versionInstance);
					}
					if (this.DescribeError(info, MemoryDesigner.PublishResource(42774), out string title, out string message)) {
						await onMessage(title, message, failure?.urlInitialized?.urlInitialized == StoreInfo.codes.MFA_CANCELLED);
					}
				}
			});
		}
		/// <summary>
		/// Gets a new secret from the loader and persists it for the next run. On failure
		/// DeployProcess is called for this toolbox id and the exception is rethrown to
		/// LoadActivity's handler.
		/// </summary>
		public async Task UncheckQueue(ToolboxAttribute toolbox, QueueType queueType, OutlineLoader loader) {
			string secret;
			try {
				secret = await loader.UpdateMethod(toolbox, queueType);
			} catch {
				AssemblyConverter.DeployProcess(toolbox.urlInitialized);
				throw;
			}
			this.StoreSecret(toolbox, OutlineLoader.AttachClient(secret));
		}
		/// <summary>
		/// Deployments are read from the loader before it is registered. Any earlier loader for the
		/// same id is replaced, so the last successful sign-in wins before onLoaded runs.
		/// </summary>
		public async Task UpdateMethod(ToolboxAttribute toolbox, OutlineLoader loader, Func<ToolboxAttribute, List<DeploymentTable>, OutlineLoader, Task> onLoaded) {
			List<DeploymentTable> deployments = CommandQueue.GetDeployments(loader, toolbox.urlInitialized);
			lock (this.loaders) {
				if (this.loaders.ContainsKey(toolbox.urlInitialized)) {
					_ = this.loaders.Remove(toolbox.urlInitialized);
				}
				this.loaders.Add(toolbox.urlInitialized, loader);
			}
			await onLoaded(toolbox, deployments, loader);
		}
		/// <summary>
		/// Builds the cipher from two SHA-256 digests, each 32 bytes: one of the toolbox's user
		/// data and one of its id. The same toolbox always yields the same cipher, which lets
		/// LoadSecret read what StoreSecret wrote.
		/// </summary>
		private OutlineService CreateCipher(ToolboxAttribute toolbox) {
			SHA256 sha = SHA256.Create();
			OutlineService cipher = new OutlineService();
			byte[] idHash = sha.ComputeHash(Encoding.UTF8.GetBytes(toolbox.urlInitialized));
			byte[] keyHash = sha.ComputeHash(Encoding.UTF8.GetBytes(OutlineLoader.CloneToolbox(toolbox.userDataHandle)));
			_ = cipher.DisposeOutline(keyHash, idHash);
			return cipher;
		}
		private void StoreSecret(ToolboxAttribute toolbox, SecureString secret) {
			try {
				OutlineService cipher = this.CreateCipher(toolbox);
				DateTime now = DateTime.UtcNow;
				// Expiry is 14 days ahead, in seconds since epoch; if now is exactly 10 days after
				// epoch this gives 24 × 86400 = 2073600.
				string expiry = (now.Add(TimeSpan.FromDays(14.0)) - this.epoch).TotalSeconds.ToString();
				byte[] plain = Encoding.UTF8.GetBytes(string.Format(MemoryDesigner.PublishResource(42785), expiry, OutlineLoader.CloneToolbox(secret)));
				byte[] encrypted = cipher.AddDomain(plain);
				// Any failure is logged and swallowed, so sign-in still succeeds; the next run
				// just finds no stored secret.
				AssemblyConverter.DeleteBuilder(toolbox.urlInitialized, encrypted);
			} catch (Exception ex) {
				DialogQueue.FormatMenuItem(ex, DialogQueue.MenuItemList.versionInstance);
			}
		}
		/// <summary>
		/// Returns null when nothing is stored, decryption fails, or the text lacks the separator;
		/// LoadActivity then signs in again. Otherwise the second non-empty piece after splitting
		/// on the separator becomes the secret.
		/// </summary>
		private SecureString LoadSecret(ToolboxAttribute toolbox) {
			byte[] stored = AssemblyConverter.RebuildBuilder(toolbox.urlInitialized);
			if (stored != null) {
				OutlineService cipher = this.CreateCipher(toolbox);
				try {
					byte[] plain = cipher.UncheckEditor(stored);
					string text = Encoding.UTF8.GetString(plain);
					if (text.Contains(MemoryDesigner.PublishResource(42822))) {
						return OutlineLoader.AttachClient(text.Split(new string[] { MemoryDesigner.PublishResource(42822) }, StringSplitOptions.RemoveEmptyEntries)[1]);
					}
				} catch (Exception ex) {
					DialogQueue.FormatMenuItem(ex, DialogQueue.MenuItemList.versionInstance);
				}
			}
			return null;
		}
		/// <summary>
		/// Returns at once with cancel set to a delegate that queues Cancel on the thread handler;
		/// Restore is queued on that handler and does the actual work.
		/// </summary>
		public void FreeDevice(DockingPaneScope scope, Func<FileVM, bool> filter, PackageSerializer progress, ResourceDesigner<string, string, bool> onDone, ContextEventArgs onFinished, out ContextEventArgs cancel) {
			ConfigContext backup = scope.backup;
			PageEventArgs page = backup.urlInitialized.urlInitialized;
			CancellationTokenSource cts = new CancellationTokenSource();
			bool cancelled = false;
			List<Action> cleanups = new List<Action>();
			ContextEventArgs cancelAction = () => DeviceToken.aku.threadHandler.DisposeOutline(Cancel);
			cancel = cancelAction;
			DeviceToken.aku.threadHandler.DisposeOutline(Restore);

			// Runs the registered cleanups under the lock before cancelling the token, so progress
			// handlers are detached before downloads observe cancellation. The cancelled flag is
			// read under the same lock elsewhere.
			void Cancel() {
				lock (cleanups) {
					cancelled = true;
					cleanups.ForEach(cleanup => cleanup());
					cleanups.Clear();
				}
				cts.Cancel(false);
			}

			// Forwards byte progress to the progress view; when progress.UpdateMethod() returns
			// false the whole download is cancelled.
			void ReportProgress(double percent, ulong done, ulong total, string detail) {
				string text = CommandQueue.UncheckSelection(percent, done, total, MemoryDesigner.PublishResource(44837));
				progress.LoadActivity(percent, text, detail);
				if (!progress.UpdateMethod()) {
					cancelAction();
				}
			}

			void Restore() {
				// Throws KeyNotFoundException unless LoadActivity already registered a loader
				// under this backup's user data handle.
				OutlineLoader loader = this.loaders[backup.urlInitialized.urlInitialized.userDataHandle];
				string root = DeviceToken.Platform.NavigateDisk.FirstOrDefault();
				string latest = this.GetLatestName(backup.urlInitialized);
				string folderName = ContextManager.ToggleRegistry(backup.urlInitialized.managerAvailable + MemoryDesigner.PublishResource(2564) + latest + MemoryDesigner.PublishResource(44128), ContextManager.ToolbarInvoker.lockCollection, false);

				// When no folder is chosen, a message is shown and onFinished is called; no
				// download starts.
				if (!this.ChooseFolder(root, folderName, out string folder)) {
					progress.TestBuilder(MemoryDesigner.PublishResource(44153), MemoryDesigner.PublishResource(44172));
					onFinished();
					return;
				}

				progress.LoadActivity(0d, MemoryDesigner.PublishResource(44225), "");
				bool succeeded = false;
				StoreInfo error = null;
				try {
					DiskLayout layout = new DiskLayout();
					Action<double, ulong, ulong, string> onProgress = ReportProgress;
					// The unsubscription is registered before subscribing, so Cancel can always
					// detach the handler.
					cleanups.Add(() => layout.userDataLength -= onProgress);
					layout.userDataLength += onProgress;

					string backupId = backup.urlInitialized.userDataHandle;
					string target = Path.Combine(folder, MemoryDesigner.PublishResource(44262));
					CommandDesigner.urlInitialized.CloseComponent(target);

					IEnumerable<DataViewModel> models = scope.BatchBuildStream(ActionLoader.JoinCommand(typeof(FileVM)), CancellationToken.None);
					// An empty listing is treated as corrupt data and ends up as an UNKNOWN error
					// in the catch below.
					if (models.Count() == 0) {
						throw new InvalidDataException(MemoryDesigner.PublishResource(44293));
					}
					// Keyed by manifest hash: entries sharing a hash collapse to the last one, and
					// each hash names its file in target.
					Dictionary<string, FileVM> filesByHash = new Dictionary<string, FileVM>();
					foreach (FileVM item in models.Cast<FileVM>()) {
						filesByHash[item.native.ManifestHash] = item;
					}
					// Files already present in target are skipped, so rerunning into the same
					// folder only fetches what is missing.
					List<DirectoryQueue> downloads = filesByHash.Values
						.Where(filter ?? (_ => true))
						.Where(file => !File.Exists(Path.Combine(target, file.native.ManifestHash)))
						.Select(file => {
							DirectoryQueue download = new DirectoryQueue(file.native, Path.Combine(target, file.native.ManifestHash), cts.Token, file.native.ManifestHash);
							download.UpdateMethod = layout;
							return download;
						})
						.ToList();
					// Each download gets a finisher from the layout; all of them run after the
					// transfers end, whatever the outcome.
					Action[] finishers = downloads.Select(layout.FreeBitmap).ToArray();
					Directory.CreateDirectory(target);

					// Must follow CreateDirectory, because the case-sensitivity probe creates
					// files in the target directory.
					CommandQueue.MakeNamesUnique(downloads);
					ServerStack firstError = null;
					if (downloads.Any()) {
						// Cancellation before any transfer starts is reported as
						// OPERATION_CANCELLED.
						lock (cleanups) {
							if (cancelled) {
								throw ServerStack.AddDomain(StoreInfo.codes.OPERATION_CANCELLED, null, null, false);
							}
						}
						int completed = 0;
						int count = downloads.Count();

						List<KeyValuePair<ClientContext, Task>> tasks = loader.CloseEditor(downloads.ToList<ClientContext>(), backupId, layout, cts.Token)
							.Select(pair => new KeyValuePair<ClientContext, Task>(pair.Key, pair.Value.ContinueWith(task => {
								DirectoryQueue download = (DirectoryQueue)pair.Key;
								lock (cleanups) {
									// Only the first store error is kept; recording it also
									// cancels the remaining transfers. NavigateDisk receives true
									// only if this task neither faulted nor was cancelled and no
									// cancellation was requested.
									if (task.Exception?.InnerException is ServerStack failure && firstError == null) {
										firstError = failure;
										cancelAction();
									}
								}
								download.NavigateDisk(!task.IsFaulted && !task.IsCanceled && !cts.Token.IsCancellationRequested);
								completed++;
								lock (cleanups) {
									if (cancelled) {
										progress.LoadActivity(100.0 * ((double)completed / count), MemoryDesigner.PublishResource(44872), string.Format(MemoryDesigner.PublishResource(44913), completed, count));
									}
								}
							})))
							.ToList();
						// Blocks this handler thread until every continuation has finished.
						Task.WaitAll(tasks.Select(pair => pair.Value).ToArray());

						if (tasks.Any(pair => !MenuEventArgs.IncreaseFile(pair.Value))) {
							IEnumerable<KeyValuePair<ClientContext, ServerStack>> failures = tasks
								.Where(pair => pair.Value.IsFaulted)
								.Where(pair => pair.Value.Exception.InnerException is ServerStack)
								.Select(pair => new KeyValuePair<ClientContext, ServerStack>(pair.Key, pair.Value.Exception.InnerException as ServerStack));
							BitmapTree.drz.FormatMenuItem(log => log(MemoryDesigner.PublishResource(44398), new object[0]));
							// Precedence: a recorded store error beats cancellation, which beats
							// partial failure. FILE_SIZE_MISMATCH failures are left out of the
							// summary, and the remaining ones become SOME_FILES_HAD_TROUBLE, which
							// does not abort the restore.
							if (firstError != null) {
								throw firstError;
							}
							if (cancelled) {
								throw ServerStack.AddDomain(StoreInfo.codes.OPERATION_CANCELLED, null, null, false);
							}
							// Lazily evaluated, so Count() and SummarizeErrors each rerun the
							// query. SingleOrDefault yields the matching download's FileId or
							// null, and throws if two downloads share that id.
							IEnumerable<Tuple<StoreInfo, string>> problems = failures
								.Where(pair => pair.Value.urlInitialized.urlInitialized != StoreInfo.codes.FILE_SIZE_MISMATCH)
								.Select(pair => new Tuple<StoreInfo, string>(pair.Value.urlInitialized, downloads.Select(download => download.FileId).SingleOrDefault(id => id == pair.Key.FileId)));
							if (problems.Count() > 0) {
								error = StoreInfo.UncheckQueue(StoreInfo.codes.SOME_FILES_HAD_TROUBLE, CommandQueue.SummarizeErrors(problems));
							}
						}
					}

					foreach (Action finish in finishers) {
						finish();
					}
					// Fails when none of this run's download paths exists on disk after the
					// finishers ran.
					if (downloads.Where(download => File.Exists(download.userDataHandle)).Count() == 0) {
						throw ServerStack.AddDomain(StoreInfo.codes.NO_FILES_DOWNLOADED, null, null, false);
					}

					// Re-reads the listing so the manifest covers every file now present in
					// target, including ones from earlier runs.
					List<ToolbarDictionary.ContextQueue> packages = scope.BatchBuildStream(ActionLoader.JoinCommand(typeof(FileVM)), CancellationToken.None)
						.Cast<FileVM>()
						.Select(file => file.native)
						.Where(native => File.Exists(Path.Combine(target, native.ManifestHash)))
						.Select(native => new ToolbarDictionary.ContextQueue { variableHandle = native.domain, uriList = native.itemPath, edc = native.lastModified, edb = native.Size })
						.ToList();
					// Single throws unless exactly one registry entry matches the backup id.
					RegistryInvoker registryInvoker = page.urlInitialized.Single(registry => registry.userDataHandle == backupId);
					ToolbarDictionary.MemoryCollection clientEventArgs = new ToolbarDictionary.MemoryCollection {
						versionInstance = registryInvoker.managerAvailable,
						variableHandle = registryInvoker.outputEnabled,
						uriList = registryInvoker.userDataLength
					};
					// OrderBy is stable, so among entries tied on the newest rootAddress the last
					// one supplies the id; ede holds that newest timestamp.
					clientEventArgs.fontAvailable = registryInvoker.queryHandle.OrderBy(config => config.rootAddress).Last().idHandle;
					clientEventArgs.ede = registryInvoker.queryHandle.Max(config => config.rootAddress);
					if (!ToolbarDictionary.FormatMenuItem(target, clientEventArgs, packages)) {
						throw ServerStack.AddDomain(StoreInfo.codes.FAILED_TO_CREATE_MANIFESTS, null, null, false);
					}
					succeeded = true;
				} catch (Exception ex) {
					// Store errors keep their own StoreInfo; anything else becomes UNKNOWN with
					// the exception details, is logged, and is reported wrapped in PluginSite.
					if (ex.GetBaseException() is ServerStack) {
						error = (ex.GetBaseException() as ServerStack).urlInitialized;
					} else {
						error = StoreInfo.UncheckQueue(StoreInfo.codes.UNKNOWN, string.Join(Environment.NewLine, DialogQueue.fgz(ex)));
						DialogQueue.PathSettings symbolInvoker = DialogQueue.fhd(ex);
						BitmapTree.drz.FormatMenuItem(log => log(symbolInvoker.versionInstance, new object[0]));
						DialogQueue.FormatMenuItem(new CommandQueue.PluginSite(ex), DialogQueue.MenuItemList.uriList);
					}
				}
				progress.UncheckQueue(succeeded);
				if (!succeeded) {
					if (this.DescribeError(error, MemoryDesigner.PublishResource(44484), out string title, out string message)) {
						progress.TestBuilder(title, message);
					}
				} else {
					string text = MemoryDesigner.PublishResource(44501);
					bool hadTrouble = false;
					// A partial failure still counts as success: the summary is appended to the
					// completion text and hadTrouble is passed to onDone.
					if (error != null && error.urlInitialized == StoreInfo.codes.SOME_FILES_HAD_TROUBLE) {
						hadTrouble = true;
						text = string.Format(MemoryDesigner.PublishResource(38427), text, Environment.NewLine + Environment.NewLine, MemoryDesigner.PublishResource(44681) + Environment.NewLine + error.childOutput);
					}
					EditorOptions.Tracker.ConnectLine(MemoryDesigner.PublishResource(7444), MemoryDesigner.PublishResource(44798), "", -1);
					onDone(folder, text, hadTrouble);
				}
				// Reached on both success and failure, after progress has been closed.
				onFinished();
			}
		}
		/// <summary>
		/// Renames colliding target paths by adding a counter. With case-insensitive comparison,
		/// "A" and "a" collide: the first keeps its name, the second gets the pattern formatted
		/// with 1, and a third gets 2. If the path contains the marker, the suffix goes before the
		/// last '.'; otherwise it is appended.
		/// </summary>
		private static void MakeNamesUnique(IEnumerable<DirectoryQueue> downloads) {
			if (downloads.Any()) {
				Dictionary<string, int> dictionary = new Dictionary<string, int>();
				bool caseSensitive = CheckCaseSensitivity(Path.GetDirectoryName(downloads.First().userDataHandle));
				foreach (DirectoryQueue item2 in downloads) {
					string key = caseSensitive ? item2.userDataHandle : item2.userDataHandle.ToLower();
					if (!dictionary.ContainsKey(key)) {
						dictionary.Add(key, 0);
						continue;
					}

					string pattern = MemoryDesigner.PublishResource(42847);
					string str = string.Format(pattern, ++dictionary[key]);

					if (item2.userDataHandle.Contains(MemoryDesigner.PublishResource(2222))) {
						item2.userDataHandle = item2.userDataHandle.Insert(item2.userDataHandle.LastIndexOf('.'), str);
					} else {
						item2.userDataHandle += str;
					}
				}
			}
		}
		/// <summary>
		/// Creates two probe files in the directory and returns whether both exist afterwards, then
		/// deletes them. An empty argument probes a folder beside the executing assembly instead.
		/// </summary>
		private static bool CheckCaseSensitivity(string directory = "") {
			directory = ((directory == "") ? Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), MemoryDesigner.PublishResource(42870)) : directory);
			string path = Path.Combine(directory, MemoryDesigner.PublishResource(42889));
			string path2 = Path.Combine(directory, MemoryDesigner.PublishResource(42892));
			File.Create(path).Dispose(); File.Create(path2).Dispose();

			bool verboseCommands = File.Exists(path) && File.Exists(path2);
			File.Delete(path);
			File.Delete(path2);
			return verboseCommands;
		}
		/// <summary>
		/// Counts failures per code, keyed by the StoreInfo text: codes A, A, B give two lines,
		/// with counts 2 and 1. The summary is logged once and each failure is logged with its file
		/// id.
		/// </summary>
		private static string SummarizeErrors(IEnumerable<Tuple<StoreInfo, string>> problems) {
			Dictionary<string, int> dictionary = new Dictionary<string, int>();
			List<StoreInfo.codes> list = new List<StoreInfo.codes>();
			foreach (Tuple<StoreInfo, string> item in problems) {
				if (list.Contains(item.Item1.urlInitialized)) {
					dictionary[item.Item1.ToString()]++;
					continue;
				}

				list.Add(item.Item1.urlInitialized);
				dictionary[item.Item1.ToString()] = 1;
			}
			string arg = string.Join(Environment.NewLine, dictionary.Select(pair => pair.Key + MemoryDesigner.PublishResource(44094) + pair.Value.ToString() + MemoryDesigner.PublishResource(44113)));
			BitmapTree.drz.FormatMenuItem(log => log(MemoryDesigner.PublishResource(42895), new object[] { arg }));
			foreach (Tuple<StoreInfo, string> item2 in problems) {
				BitmapTree.drz.FormatMenuItem(log => log(MemoryDesigner.PublishResource(42980), new object[] { item2.Item2, item2.Item1 }));
			}
			return arg;
		}
		/// <summary>
		/// Returns the name of the entry with the latest rootAddress; on ties the first such entry
		/// wins, and an empty list gives "".
		/// </summary>
		private string GetLatestName(RegistryInvoker registry) {
			DateTime dateTime = DateTime.MinValue;
			string result = "";
			foreach (ConfigContext item in registry.queryHandle) {
				if (!(dateTime < item.rootAddress)) {
					continue;
				}

				dateTime = item.rootAddress;
				result = item.UncheckQueue;
			}
			return result;
		}
		/// <summary>
		/// Returns false only when the search dialog yields IconList.urlInitialized. When the
		/// target folder exists, or root is null, the user is asked: userDataHandle switches to the
		/// returned name, and childOutput deletes the existing folder. If that delete fails, a
		/// message is shown and the choice is asked again recursively.
		/// </summary>
		private bool ChooseFolder(string root, string name, out string folder) {
			folder = (root != null) ? Path.Combine(root, name.Trim()) : null;
			SymbolDesigner clientState = new SymbolDesigner();
			if (folder == null || Directory.Exists(folder)) {
				IconList searchResult = DeviceToken.aku.backupExistsView.SearchTextFile(root, name.Trim(), out string serverTitle, candidate => clientState.BuildDisk(root, candidate, true) && this.IsDirectChild(root, candidate));
				clientState.AddDomain(false);
				switch (searchResult) {
					case IconList.urlInitialized:
						return false;

					case IconList.userDataHandle:
						folder = Path.Combine(root, serverTitle);
						break;

					case IconList.childOutput: {
						try {
							Directory.Delete(folder, true);
						} catch {
							EditorOptions.ShowMessageView(new ActivityQueue(MemoryDesigner.PublishResource(43013), MemoryDesigner.PublishResource(43044), QueueAttribute.outputEnabled, null, null));
							return this.ChooseFolder(root, name, out folder);
						}
						break;
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Accepts a name only if its full path starts with root, differs from root, and combining
		/// it with the resource segment resolves exactly to root. Root must already be a full path
		/// for these comparisons to match.
		/// </summary>
		private bool IsDirectChild(string root, string name) {
			if (string.IsNullOrEmpty(name)) {
				return false;
			}
			string fullPath = Path.GetFullPath(Path.Combine(root, name));
			string expected = Path.GetFullPath(Path.Combine(fullPath, MemoryDesigner.PublishResource(43169)));
			if (!fullPath.StartsWith(root)) {
				return false;
			}
			if (fullPath == root) {
				return false;
			}
			if (expected != root) {
				return false;
			}
			return true;
		}
		/// <summary>
		/// Picks, per registry, the entry with the greatest rootAddress, keeping the earlier one on
		/// ties. Each registry needs at least one entry, because index 0 is the starting candidate.
		/// </summary>
		private static List<DeploymentTable> GetDeployments(OutlineLoader loader, string toolboxId) {
			List<DeploymentTable> list = new List<DeploymentTable>();
			foreach (RegistryInvoker item in loader.metadata.urlInitialized) {
				ConfigContext type = item.queryHandle[0];
				foreach (ConfigContext item2 in item.queryHandle) {
					if (item2.rootAddress > type.rootAddress) {
						type = item2;
					}
				}

				list.Add(new DeploymentTable(loader, type, item, toolboxId));
			}
			return list;
		}
		/// <summary>
		/// Appends the resource suffix unless the message already contains the marker text, so the
		/// suffix is never doubled.
		/// </summary>
		private static string CompleteMessage(string message) {
			if (!message.Contains(MemoryDesigner.PublishResource(24288))) {
				return message + MemoryDesigner.PublishResource(43174);
			}
			return message;
		}

		public sealed class PluginSite : Exception {
			public PluginSite(Exception a) : base(MemoryDesigner.PublishResource(44047), a) {
			}
		}

		/// <summary>
		/// Show null keeps DescribeError's default of true. MessageFilter receives the raw message,
		/// not the completed one.
		/// </summary>
		private class ErrorHandling {
			public bool? Show;
			public Func<string, string> TitleFilter;
			public Func<string, string> MessageFilter;
			public Action<StoreInfo> Callback;
		}

		#endregion
		#region Error Handling

		/// <summary>
		/// Only LIMIT_REACHED yields an action; every other code returns null. Choice 0 opens a
		/// link built from three URL-encoded query values; choice 1 passes the formatted code text
		/// to fkz.
		/// </summary>
		public static Action CloseEditor(StoreInfo.codes code) {
			if (code == StoreInfo.codes.LIMIT_REACHED) {
				ActivityQueue MB_LIMIT_EXCEEDED = new ActivityQueue();
				MB_LIMIT_EXCEEDED.userDataHandle = MemoryDesigner.PublishResource(43344);
				MB_LIMIT_EXCEEDED.idHandle = MemoryDesigner.PublishResource(43401);
				MB_LIMIT_EXCEEDED.childOutput = QueueAttribute.managerAvailable;
				MB_LIMIT_EXCEEDED.managerAvailable = new BitmapEditor[] {
					new BitmapEditor (MemoryDesigner.PublishResource(43853), BitmapEditor.DockingPaneInvoker.urlInitialized, BitmapEditor.ToolboxContext.childOutput),
					new BitmapEditor (MemoryDesigner.PublishResource(43884), BitmapEditor.DockingPaneInvoker.childOutput, BitmapEditor.ToolboxContext.childOutput),
					new BitmapEditor (MemoryDesigner.PublishResource(39033), BitmapEditor.DockingPaneInvoker.childOutput, BitmapEditor.ToolboxContext.childOutput)
				};
				ActivityQueue MB_LIMIT_EXCEEDED2 = MB_LIMIT_EXCEEDED;
				return delegate {
					int num = EditorOptions.ShowMessageView(MB_LIMIT_EXCEEDED2);
					string text2 = string.Format(MemoryDesigner.PublishResource(44928), code);
					if (num == 0) {
						StringBuilder stringBuilder = new StringBuilder();
						stringBuilder.Append(MemoryDesigner.PublishResource(44951) + HttpUtility.UrlEncode(text2));
						stringBuilder.Append(MemoryDesigner.PublishResource(44976) + HttpUtility.UrlEncode(AssistantType.FormatMenuItem().uriList));
						stringBuilder.Append(MemoryDesigner.PublishResource(44995) + HttpUtility.UrlEncode(AssistantType.ConnectLine(AssistantType.fkt())));
						ControlDictionary.QuoteBookmark(AssistantType.urlPurchase.ConnectLine(stringBuilder.ToString()));
					} else if (num == 1) {
						AssistantType.fkz(text2);
					}
				};
			}

			return null;
		}
		/// <summary>
		/// At 100 percent or more, only e is returned. Above 95 percent the count d − b − 1 is
		/// appended: a = 96, b = 960, d = 1000 adds 39.
		/// </summary>
		public static string UncheckSelection(double a, ulong b, ulong d, string e = "Processing backup") {
			if (a >= 100.0) {
				return e;
			}
			string arg = AssemblyConverter.DisableCondition(d);
			string arg2 = AssemblyConverter.DisableCondition(b);
			string text = string.Format(MemoryDesigner.PublishResource(43915), arg2, arg);
			if (a > 95.0) {
				text = text + MemoryDesigner.PublishResource(32057) + AssemblyConverter.DisableCondition(d - b - 1UL) + MemoryDesigner.PublishResource(43958);
			}
			return text;
		}
		/// <summary>
		/// A null info is treated as UNKNOWN. Cancellation always shows a fixed title with an empty
		/// message, bypassing the handlers. A handler can override visibility, filter the title and
		/// message, and run a callback; every case except cancellation is also tracked.
		/// </summary>
		private bool DescribeError(StoreInfo info, string context, out string title, out string message) {
			bool result = true;
			info ??= StoreInfo.UncheckQueue(StoreInfo.codes.UNKNOWN, (string)null);
			if (info.urlInitialized == StoreInfo.codes.OPERATION_CANCELLED) {
				title = MemoryDesigner.PublishResource(43981);
				message = "";
				return true;
			}
			title = info.userDataHandle ?? (context + MemoryDesigner.PublishResource(44032));
			message = CompleteMessage(info.childOutput);
			if (this.errorHandlers.ContainsKey(info.urlInitialized)) {
				ErrorHandling handling = this.errorHandlers[info.urlInitialized];
				result = (handling.Show ?? result);
				if (handling.TitleFilter != null) {
					title = handling.TitleFilter(title);
				}
				if (handling.MessageFilter != null) {
					message = handling.MessageFilter(info.childOutput);
				}
				if (handling.Callback != null) {
					handling.Callback(info);
				}
			}
			EditorOptions.Tracker.ConnectLine(MemoryDesigner.PublishResource(7444), context + MemoryDesigner.PublishResource(44032), info.childOutput, -1);
			return result;
		}

		#endregion
		/// <summary>
		/// Hides the dialog and passes the message to DisposePackage for the given selection
		/// instead.
		/// </summary>
		private sealed class ForwardingHandling : ErrorHandling {
			public ForwardingHandling(SelectionConverter selection) {
				this.Show = new bool?(false);
				this.Callback = info => DeviceToken.alb.DisposePackage(selection, info.childOutput, false);
			}
		}

		/// <summary>
		/// Show is computed after Callback is assigned, so it is false and DescribeError suppresses
		/// the message box for LIMIT_REACHED.
		/// </summary>
		private sealed class LimitHandling : ErrorHandling {
			public LimitHandling() {
				this.Callback = ((StoreInfo s) => CommandQueue.CloseEditor(s.urlInitialized));
				this.Show = new bool?(this.Callback == null);
			}
		}
	}
}
