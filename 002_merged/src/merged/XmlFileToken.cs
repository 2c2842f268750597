/*
 * Watches a set of root directories and follows each qualifying folder found in a root or up to
 * two levels below it. Callbacks report each folder's TextFileTree when it loads and again when it
 * stops or vanishes. A timer polls every five seconds: under the idToken lock it discovers new
 * folders (CloneToolbox), then asks every followed QueueService to load or recheck its folder. The
 * public methods add or drop roots and exclusions under the same lock, which stops, restarts or
 * moves folders between roots. Each QueueService is idle, loaded or suspended, and a suspended one
 * ignores polls until FreeDevice.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace merged
{
	public sealed partial class XmlFileToken
	{
		/// <summary>
		/// Called with the owning root and the tree when a folder loads.
		/// </summary>
		private readonly Action<string, TextFileTree> childOutput;
		/// <summary>
		/// Called with the owning root and the tree when a loaded folder is stopped or no longer
		/// qualifies.
		/// </summary>
		private readonly Action<string, TextFileTree> idHandle;
		/// <summary>
		/// Receives the message built when a folder fails to load.
		/// </summary>
		private Action<string> managerAvailable;
		private Action outputEnabled;
		private readonly Action<string> rootAddress;
		/// <summary>
		/// Exclusion prefixes: CloneToolbox skips any folder whose path starts with one, ignoring
		/// case.
		/// </summary>
		private List<string> userDataLength;
		private readonly OutlineLoader parentReason;
		private readonly Timer queryHandle;
		/// <summary>
		/// Each root mapped to the full paths of the folders it owns.
		/// </summary>
		private readonly ConcurrentDictionary<string, HashSet<string>> urlInitialized = new ConcurrentDictionary<string, HashSet<string>>();
		/// <summary>
		/// Followed folders keyed by full path; read and changed only under idToken.
		/// </summary>
		private readonly Dictionary<string, QueueService> userDataHandle = new Dictionary<string, QueueService>();
		private readonly object idToken = new object();

		public XmlFileToken(IEnumerable<string> partitionCollection, Action<string, TextFileTree> offsetPath, Action<string, TextFileTree> modifiesData, Action<string> errorCallback, Action changedCallback, Action<string> removedCallback, List<string> excludedPaths, OutlineLoader outputDocument)
		{
			foreach (var s in partitionCollection)
			{
				urlInitialized.TryAdd(s, new HashSet<string>());
			}

			this.childOutput = offsetPath;
			this.idHandle = modifiesData;
			this.managerAvailable = errorCallback;
			this.outputEnabled = changedCallback;
			this.rootAddress = removedCallback;
			this.userDataLength = excludedPaths;
			this.parentReason = outputDocument;
			// Due time 0 runs the first poll at once on a pool thread, then every 5000 ms.
			this.queryHandle = new Timer(CloseEditor, null, 0, 5000);
		}

		public void DisposePackage(string path)
		{
			try
			{
				Monitor.Enter(idToken);
				// ToList copies the keys because UpdateFunction removes them from userDataHandle
				// during the loop. Matching is a text prefix ignoring case, so "C:\data" also
				// matches "C:\data2".
				var matchingPaths = this.userDataHandle.Keys.Where(x => x.StartsWith(path, StringComparison.OrdinalIgnoreCase)).ToList();
				foreach (var item in matchingPaths)
				{
					UpdateFunction(item);
				}

				// Adding the prefix keeps CloneToolbox from picking these folders up again.
				userDataLength.Add(path);
			}
			finally
			{
				Monitor.Exit(idToken);
			}
		}

		public List<string> NavigateDisk(string path)
		{
			var removedFoldersPaths = new List<string>();
			try { 
				Monitor.Enter(idToken);
				// Removes only an exactly equal entry; a longer exclusion under path still blocks
				// discovery.
				userDataLength.Remove(path);
				foreach (var pair in this.userDataHandle.Where(x => x.Key.StartsWith(path, StringComparison.OrdinalIgnoreCase)))
				{
					// Stopping then resuming reports removal if the folder was loaded, then tries
					// a fresh load.
					pair.Value.NavigateDisk();
					pair.Value.FreeDevice();
					// Location is the owning root, not the folder, so the list holds roots and can
					// repeat one.
					removedFoldersPaths.Add(pair.Value.Location);
				}

				// Folders that the removed exclusion had hidden are followed from here.
				removedFoldersPaths.AddRange(CloneToolbox().Select(y => y.Location));
			}
			finally
			{
				Monitor.Exit(idToken);
			}

			return removedFoldersPaths;
		}

		public void FreeDevice(string path)
		{
			this.userDataLength.Remove(path);
			// TryAdd leaves an existing root and its set unchanged.
			this.urlInitialized.TryAdd(path, new HashSet<string>());
			// Forced: waits for the lock, whereas the timer skips a busy tick.
			AttachClient(isMustHeartData: true);
		}

		public void FreeBitmap(string path)
		{
			try
			{
				Monitor.Enter(this.idToken);
				if (urlInitialized.TryRemove(path, out var removedSet))
				{
					foreach (var child in removedSet)
					{
						string removingFolders = null;
						// Looks for another root still listing this folder; if several do, the
						// last one enumerated wins.
						foreach (var pair in this.urlInitialized)
						{
							if (pair.Value.Contains(child))
							{
								removingFolders = pair.Key;
							}
						}

						if (removingFolders == null)
						{
							UpdateFunction(child);
						}
						else
						{
							// Re-parents the folder: removal is reported under the old root and a
							// load is tried under the new one.
							this.userDataHandle[child].AttachClient(removingFolders);
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(idToken);
			}
		}

		private void AttachClient(bool isMustHeartData = false)
		{
			// Records whether this call holds the lock, so finally exits only then.
			bool c = false;
			try
			{
				if (isMustHeartData)
				{
					Monitor.Enter(idToken);
					c = true;
				}
				else
				{
					// TryEnter returns at once, so a timer tick is dropped while another call
					// holds the lock.
					Monitor.TryEnter(idToken, ref c);
					if (!c)
					{
						return;
					}
				}

				List<QueueService> toUpdate = CloneToolbox();
				// New folders were already polled by their constructors; this polls every followed
				// folder once more.
				CloseConfig();
			}
			finally
			{
				if (c)
				{
					Monitor.Exit(idToken);
				}
			}
		}

		/// <summary>
		/// Caller must hold idToken; the indexer throws if path is not followed. The removal
		/// callback fires only if the folder was loaded.
		/// </summary>
		private void UpdateFunction(string path)
		{
			var folder = userDataHandle[path];
			this.userDataHandle.Remove(path);
			folder.NavigateDisk();
			foreach (var pair in this.urlInitialized)
			{
				pair.Value.Remove(path);
			}
		}

		public static List<TextFileTree> JoinSelection(string directory, OutlineLoader outputDocument, bool acceptActive = false)
		{
			var result = new List<TextFileTree>();

			// One-shot scan of directory and two levels below, skipping folders whose name equals
			// a resource string or that DisposeMemory rejects.
			var directories = SelectFile(directory).Where(x => x.Name != MemoryDesigner.PublishResource(173234)).Select(x => x.FullName).Where(t => TextFileTree.DisposeMemory(t));
			foreach (var dir in directories)
			{
				// The constructor loads at once; only a successful report adds to result, and the
				// other callbacks discard. Nothing keeps the objects, so they are never polled
				// again.
				new QueueService(directory, dir, (m, f) => result.Add(f), (m, f) => { }, m => { }, outputDocument, acceptActive);
			}

			return result;
		}

		/// <summary>
		/// Starts following each backup folder found under the roots that is neither followed yet
		/// nor excluded, and returns the folders added. Callers must hold idToken.
		/// </summary>
		private List<QueueService> CloneToolbox()
		{
			var added = new List<QueueService>();
			foreach (var pair in this.urlInitialized)
			{
				// UncheckSelection skips folders already followed, so a folder reachable from two
				// roots belongs to whichever root is enumerated first.
				foreach (var dir in SelectFile(pair.Key).Select(x => x.FullName).Where(x => UncheckSelection(x) && JoinWindow(x) && TextFileTree.DisposeMemory(x)))
				{
					var folder = new QueueService(pair.Key, dir, this.childOutput, this.idHandle, this.managerAvailable, this.parentReason);
					this.userDataHandle[dir] = folder;
					pair.Value.Add(dir);
					added.Add(folder);
				}
			}

			return added;
		}

		private void CloseConfig()
		{
			foreach (var folder in userDataHandle.Values)
			{
				folder.FreeBitmap();
			}
		}

		private static IEnumerable<DirectoryInfo> SelectFile(string directory)
		{
			var root = new DirectoryInfo(directory);
			if (!root.Exists)
			{
				yield break;
			}

			yield return root;
			// Depth 1 yields children and grandchildren: root/a and root/a/b, but not root/a/b/c.
			foreach (var child in SearchToolbar(root, 1))
			{
				yield return child;
			}
		}

		private static IEnumerable<DirectoryInfo> SearchToolbar(DirectoryInfo current, int maxDepth)
		{
			if (maxDepth < 0)
			{
				yield break;
			}

			DirectoryInfo[] children = null;
			try
			{
				// Any exception makes the directory a leaf, so unreadable directories are skipped.
				children = current.GetDirectories();
			}
			catch
			{
			}

			if (children == null)
			{
				yield break;
			}

			foreach (var child in children)
			{
				yield return child;
				foreach (var descendant in SearchToolbar(child, maxDepth - 1))
				{
					yield return descendant;
				}
			}
		}

		private void CloseEditor(object state)
		{
			this.AttachClient();
		}

		private bool UncheckSelection(string path)
		{
			return !this.userDataHandle.ContainsKey(path);
		}

		private bool JoinWindow(string path)
		{
			return !this.userDataLength.Any(x => path.StartsWith(x, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Follows one folder: Location is the owning root and userDataHandle the folder path.
		/// parentReason means the folder is handled, and queryHandle means suspended.
		/// </summary>
		private sealed class QueueService
		{
			private string urlInitialized;
			private readonly string userDataHandle;

			private readonly Action<string, TextFileTree> childOutput;

			private readonly Action<string, TextFileTree> idHandle;

			private readonly Action<string> managerAvailable;

			private readonly OutlineLoader outputEnabled;

			private readonly bool rootAddress;

			/// <summary>
			/// The loaded tree, or null when not loaded.
			/// </summary>
			private TextFileTree userDataLength;

			private bool parentReason;

			private bool queryHandle;

			public QueueService(string directory, string path, Action<string, TextFileTree> childOutput, Action<string, TextFileTree> idHandle, Action<string> managerAvailable, OutlineLoader outputDocument, bool rootAddress = false)
			{
				this.Location = directory;
				this.userDataHandle = path;
				this.childOutput = childOutput;
				this.idHandle = idHandle;
				this.managerAvailable = managerAvailable;
				this.outputEnabled = outputDocument;
				this.rootAddress = rootAddress;
				// Tries to load as soon as it is built.
				this.FreeBitmap();
			}

			public string Location
			{
				get { return this.urlInitialized; }
				private set
				{
					this.urlInitialized = value;
				}
			}

			/// <summary>
			/// Returns true when the folder counts as handled (reported or error sent), false to
			/// retry on the next poll.
			/// </summary>
			private bool TestBuilder()
			{
				try
				{
					Exception ex = null;
					string a = null;
					if (!TextFileTree.DisposeMemory(this.userDataHandle))
					{
						return false;
					}

					try
					{
						this.userDataLength = new TextFileTree(this.userDataHandle, this.outputEnabled);
					}
					catch (ClientAttribute exception)
					{
						a = MemoryDesigner.PublishResource(168088) + this.userDataHandle + MemoryDesigner.PublishResource(172809) + exception.Message;
					}
					catch (DeviceStream exception)
					{
						ex = exception;
						// Only DeviceStream failures are also logged with the full exception text.
						a = MemoryDesigner.PublishResource(168088) + this.userDataHandle + MemoryDesigner.PublishResource(173015) + exception.Message;
					}

					if (a != null)
					{
						if (ex != null)
						{
							DialogQueue.FormatMenuItem(ex.ToString(), DialogQueue.MenuItemList.versionInstance, null);
						}

						this.managerAvailable.Invoke(a);
						// Returning true after an error stops retries while the folder still
						// qualifies.
						return true;
					}

					// && binds tighter than ||, so the tree is reported at once if rootAddress and
					// activeWindow hold, or if rootKeywords is set and lastTimer holds.
					if (this.rootAddress && this.userDataLength.activeWindow || this.userDataLength.rootKeywords is not null && this.userDataLength.lastTimer)
					{
						this.childOutput.Invoke(this.Location, this.userDataLength);
						return true;
					}

					// Otherwise it waits while any matching file below was written within five
					// minutes; Math.Abs also counts timestamps up to five minutes ahead. The tree
					// is dropped and the next poll retries.
					if (Directory.GetFiles(this.userDataHandle, MemoryDesigner.PublishResource(173227), SearchOption.AllDirectories).Select(x => new System.IO.FileInfo(x)).Any(x => Math.Abs((DateTime.UtcNow - x.LastWriteTimeUtc).TotalMinutes) < 5))
					{
						this.userDataLength= null;
						return false;
					}

					this.childOutput.Invoke(this.Location, this.userDataLength);
					return true;
				}
				catch (IOException)
				{
					return false;
				}
				catch (UnauthorizedAccessException)
				{
					return false;
				}
			}

			private void DisposePackage()
			{
				// Runs only while loaded: once the folder stops qualifying, it reports removal and
				// returns to idle.
				if (TextFileTree.DisposeMemory(this.userDataHandle))
				{
					return;
				}

				this.idHandle.Invoke(this.Location, this.userDataLength);
				this.parentReason = false;
				this.userDataLength = null;
			}

			public void NavigateDisk()
			{
				if (this.parentReason)
				{
					this.idHandle.Invoke(this.Location, this.userDataLength);
					this.parentReason = false;
					this.userDataLength = null;
				}

				// Suspended: FreeBitmap does nothing until FreeDevice clears this.
				this.queryHandle = true;
			}

			public void FreeDevice()
			{
				this.queryHandle = false;
				this.parentReason = false;
				// Resumes from idle, so a full load is tried right away.
				this.FreeBitmap();
			}

			public void FreeBitmap()
			{
				if (queryHandle)
				{
					return;
				}

				if (this.parentReason)
				{
					this.DisposePackage();
				}
				else
				{
					this.parentReason = this.TestBuilder();
				}
			}

			public void AttachClient(string path)
			{
				// Same root: nothing to move and no callbacks.
				if (this.Location == path)
				{
					return;
				}

				this.NavigateDisk();
				this.Location = path;
				this.FreeDevice();
			}
		}
	}
}
