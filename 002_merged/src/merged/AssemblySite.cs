using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace merged
{
	/// <summary>
	/// The backups of the watched folders (PageDictionary): for each folder, its entries by backup
	/// path. When announce is set, entries added, removed and changed are reported through the
	/// owner's events (CloseEditor, UncheckSelection, SearchToolbar), and whether any folder is
	/// loading through its JoinWindow. Written from its caller, PageDictionary.
	/// </summary>
	internal sealed class AssemblySite
	{
		readonly PageDictionary owner;
		readonly bool announce;
		readonly Dictionary<string, Folder> folders = new Dictionary<string, Folder>();

		public AssemblySite(PageDictionary owner, bool announce)
		{
			this.owner = owner;
			this.announce = announce;
		}

		/// <summary>
		/// Every entry of every folder, as they stand now.
		/// </summary>
		public IEnumerable<ToolboxQueue> TestBuilder()
		{
			lock (folders)
				return folders.Values.SelectMany(folder => folder.Entries).ToList();
		}

		/// <summary>
		/// The entries of a folder; a folder that isn't held gets one that holds nothing
		/// (ActivatorFactory).
		/// </summary>
		public DirectorySerializer UncheckEditor(string path)
		{
			lock (folders)
				return folders.TryGetValue(path, out Folder folder) ? folder : new ActivatorFactory();
		}

		/// <summary>
		/// Starts holding a folder's entries; a folder already held is kept as it is.
		/// </summary>
		public DirectorySerializer DeleteBitmap(string path)
		{
			lock (folders)
			{
				if (!folders.TryGetValue(path, out Folder folder))
					folders[path] = folder = new Folder(this);
				return folder;
			}
		}

		/// <summary>
		/// Stops holding a folder: its load is cancelled and its entries are withdrawn.
		/// </summary>
		public void LoadActivity(string path)
		{
			Folder folder;
			lock (folders)
			{
				if (!folders.TryGetValue(path, out folder))
					return;
				folders.Remove(path);
			}
			foreach (ToolboxQueue entry in folder.Close())
				Removed(entry);
			LoadingChanged();
		}

		void Added(ToolboxQueue entry)
		{
			if (announce)
				owner.CloseEditor(entry);
		}

		void Removed(ToolboxQueue entry)
		{
			if (announce)
				owner.UncheckSelection(entry);
		}

		void Changed(ToolboxQueue entry)
		{
			if (announce)
				owner.SearchToolbar(entry);
		}

		void LoadingChanged()
		{
			if (!announce)
				return;
			bool loading;
			lock (folders)
				loading = folders.Values.Any(folder => folder.IsLoading);
			owner.JoinWindow(loading);
		}

		/// <summary>
		/// One folder's entries, by backup path, and the load that fills them.
		/// </summary>
		sealed class Folder : DirectorySerializer
		{
			readonly AssemblySite site;
			readonly Dictionary<string, ToolboxQueue> entries = new Dictionary<string, ToolboxQueue>();
			CancellationTokenSource load;
			bool loading;
			// Set once the folder is dropped: from then on it acts as ActivatorFactory does.
			bool closed;

			public Folder(AssemblySite site)
			{
				this.site = site;
			}

			public List<ToolboxQueue> Entries
			{
				get { lock (entries) return entries.Values.ToList(); }
			}

			public bool IsLoading
			{
				get { return loading; }
				set
				{
					if (value == loading)
						return;
					loading = value;
					site.LoadingChanged();
				}
			}

			/// <summary>
			/// Holds value under key; an entry it replaces is withdrawn.
			/// </summary>
			public void UpdateMethod(string key, ToolboxQueue value)
			{
				ToolboxQueue old;
				lock (entries)
				{
					if (closed)
						return;
					entries.TryGetValue(key, out old);
					entries[key] = value;
				}
				if (old != null)
					site.Removed(old);
				site.Added(value);
			}

			public bool TestBuilder(string key, out ToolboxQueue value)
			{
				lock (entries)
					return entries.TryGetValue(key, out value);
			}

			/// <summary>
			/// Keeps the source of the load now running; the one before it is cancelled, and so is
			/// this one when the folder is dropped (at once, if it is dropped already).
			/// </summary>
			public void LoadActivity(CancellationTokenSource source)
			{
				CancellationTokenSource cancel;
				lock (entries)
				{
					cancel = closed ? source : load != source ? load : null;
					if (!closed)
						load = source;
				}
				cancel?.Cancel();
			}

			/// <summary>
			/// Withdraws the entry held under key, if any.
			/// </summary>
			public bool DisposePackage(string key)
			{
				ToolboxQueue old;
				lock (entries)
				{
					if (!entries.TryGetValue(key, out old))
						return false;
					entries.Remove(key);
				}
				site.Removed(old);
				return true;
			}

			/// <summary>
			/// Forgets the source of a load that has ended.
			/// </summary>
			public void UncheckQueue(CancellationTokenSource source)
			{
				lock (entries)
					if (load == source)
						load = null;
			}

			/// <summary>
			/// Runs action, with the folder's entries locked, while the folder is still held.
			/// </summary>
			public void FreeDevice(System.Action action)
			{
				lock (entries)
					if (!closed)
						action();
			}

			/// <summary>
			/// Reports the entry held under key as changed, if there is one.
			/// </summary>
			public bool NavigateDisk(string key)
			{
				ToolboxQueue entry;
				lock (entries)
					if (!entries.TryGetValue(key, out entry))
						return false;
				site.Changed(entry);
				return true;
			}

			/// <summary>
			/// Cancels the running load and hands back the entries, which the folder no longer holds.
			/// </summary>
			public List<ToolboxQueue> Close()
			{
				List<ToolboxQueue> held;
				lock (entries)
				{
					closed = true;
					load?.Cancel();
					load = null;
					held = entries.Values.ToList();
					entries.Clear();
				}
				loading = false;
				return held;
			}
		}
	}
}
