using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace merged
{
	/// <summary>
	/// The items of an opened backup, by kind: its files and folders as Manifest.db lists them
	/// (TextFileTree.userDataID). The other kinds need the record readers, which this source has not.
	/// </summary>
	public sealed partial class EditorType
	{
		// Counts by kind (DVMTagAttribute compares by value); -2 while a count runs.
		readonly ConcurrentDictionary<DVMTagAttribute, int> counts = new ConcurrentDictionary<DVMTagAttribute, int>();

		/// <summary>Raised with true and the kind once a count started by DisposeMemory is done.</summary>
		public event SolutionQueue propStoreDisposed;

		/// <summary>The flags its items are built with.</summary>
		public DirectoryFactory attributes { get; set; }

		/// <summary>
		/// Reads the backup's file list from Manifest.db (again).
		/// </summary>
		public void DisableDomain(CancellationToken cancellationToken)
		{
			lastTimer.ClearOutline(cancellationToken);
			counts.Clear();
		}

		/// <summary>
		/// The number of items of a kind; -2 while it is being counted, after which
		/// propStoreDisposed(true, kind) is raised once.
		/// </summary>
		public int DisposeMemory(DVMTagAttribute tag, CancellationToken cancellationToken)
		{
			if (counts.TryGetValue(tag, out var count))
				return count;
			if (!counts.TryAdd(tag, -2))
				return counts[tag];
			Task.Run(() =>
			{
				var succeeded = true;
				try
				{
					counts[tag] = BatchBuildStream(tag, cancellationToken).Count();
				}
				catch
				{
					counts[tag] = -4;
					succeeded = false;
				}
				propStoreDisposed?.Invoke(succeeded, tag);
			});
			return -2;
		}

		/// <summary>
		/// The items of a kind: files (FileVM) and folders (DirectoryVM); no other kind is read here.
		/// </summary>
		public IEnumerable<DataViewModel> BatchBuildStream(DVMTagAttribute tag, CancellationToken cancellationToken)
		{
			foreach (var record in lastTimer.userDataID.UncheckQueue)
			{
				cancellationToken.ThrowIfCancellationRequested();
				if (record is ClientOptions file && tag.Equals(ActionLoader.JoinCommand(typeof(FileVM))))
					yield return new FileVM(new ServerLoader(file, attributes));
				else if (record is ActionType && tag.Equals(ActionLoader.JoinCommand(typeof(DirectoryVM))))
					yield return new DirectoryVM(new ResourceHelper(record, attributes));
			}
		}

		/// <summary>The kinds this source reads.</summary>
		public IEnumerable<DVMTagAttribute> ReduceEmulator()
		{
			return new[] { ActionLoader.JoinCommand(typeof(FileVM)), ActionLoader.JoinCommand(typeof(DirectoryVM)) };
		}
	}
}
