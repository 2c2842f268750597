using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using norbera.presenter;

namespace merged
{
	/// <summary>
	/// The base of the program's export kinds (contacts, calls, locations, files...), as the export
	/// run in PathSet drives them through DialogCollection: the run sets the destination, options
	/// and cancel token, IncreaseRegistry hands the selected items to the kind's ShowAddin, and the
	/// kind reports its progress (rootWrapper) and its questions (messageEnabled) while it writes.
	/// Written from its callers and the kinds that derive from it.
	/// </summary>
	public abstract class NetworkProvider : DialogCollection
	{
		readonly SelectionList progress = new SelectionList ();
		CancellationToken token;

		public event Action<SolutionTree> messageEnabled = delegate { };

		public event ContextType rootWrapper = delegate { };

		/// <summary>
		/// Whether the kind stops on the run's cancel token; the run offers Cancel only when every
		/// kind does.
		/// </summary>
		public abstract bool UnregisterOutline { get; }

		/// <summary>
		/// The kind's result once ShowAddin has run: 1 done, 0 nothing done, -1 failed.
		/// </summary>
		public abstract int SelectMemory { get; }

		/// <summary>
		/// The kind's name, as the result line shows it.
		/// </summary>
		public abstract string DisableComponent { get; }

		public abstract string TestConnection { get; }

		public abstract string EditOutline { get; }

		/// <summary>
		/// The data tags this kind exports.
		/// </summary>
		protected abstract DVMTagAttribute[] UnregisterPane { get; }

		/// <summary>
		/// Writes the items into the destination.
		/// </summary>
		public abstract void ShowAddin (DataViewModel[] items);

		public bool OpenContext (DVMTagAttribute tag)
		{
			return UnregisterPane.Contains (tag);
		}

		/// <summary>
		/// Whether one of the handed items is exported; every item is unless a kind says otherwise.
		/// </summary>
		protected virtual bool EditEmulator (DataViewModel item)
		{
			return true;
		}

		/// <summary>
		/// The paths the export would write for the items; a kind that writes one file of its own
		/// lists none.
		/// </summary>
		public virtual IEnumerable<string> SelectCondition (DataViewModel[] items)
		{
			return Enumerable.Empty<string> ();
		}

		/// <summary>
		/// The kind's extra options for a command; none unless a kind adds them.
		/// </summary>
		public virtual AssistantLoader ExitBitmap (CommandType type)
		{
			return new AssistantLoader ();
		}

		public IEnumerable<string> BuildSymbol (IEnumerable<DataViewModel> items, DirectoryFactory attributes)
		{
			return SelectCondition (items.Where (EditEmulator).ToArray ());
		}

		/// <summary>
		/// Exports the items this kind takes. Both counts start at their number, so a kind that
		/// writes them all at once reports them all; a kind that counts as it writes resets them.
		/// </summary>
		public void IncreaseRegistry (IEnumerable<DataViewModel> items, DirectoryFactory attributes)
		{
			DataViewModel[] selected = items.Where (EditEmulator).ToArray ();
			normalTotalSelectedCount = normalExtractedCount = selected.Length;
			deletedTotalSelectedCount = deletedExtractedCount = 0;
			FinalExtractionMessage = null;
			ShowAddin (selected);
		}

		public string extractDirectory { get; set; }

		public string extractSourceDirectory { get; set; }

		public EmulatorTree options { get; set; }

		public CancellationToken ExitStore {
			set { token = value; }
		}

		/// <summary>
		/// The run's cancel token, as handed in through ExitStore.
		/// </summary>
		protected CancellationToken HideComponent {
			get { return token; }
		}

		public string FinalExtractionMessage { get; protected set; }

		public int normalExtractedCount { get; protected set; }

		public int deletedExtractedCount { get; protected set; }

		public int normalTotalSelectedCount { get; protected set; }

		public int deletedTotalSelectedCount { get; protected set; }

		public int totalAvailableCount { get; protected set; }

		/// <summary>
		/// The kind's folder name under the destination.
		/// </summary>
		protected string PublishPartition {
			get { return DisableComponent; }
		}

		/// <summary>
		/// The kind's folder under the destination; kinds make it before writing.
		/// </summary>
		protected string JoinRegistry {
			get { return Path.Combine (extractDirectory, PublishPartition); }
		}

		/// <summary>
		/// Progress of the current step, 0 to 1.
		/// </summary>
		protected void HideMemory (float fraction)
		{
			Report (() => progress.urlInitialized = fraction);
		}

		/// <summary>
		/// Whether the progress is shown without a fraction.
		/// </summary>
		protected void ViewPackage (bool indeterminate)
		{
			Report (() => progress.userDataHandle = indeterminate);
		}

		/// <summary>
		/// The step the kind is in, counted among its options.
		/// </summary>
		protected void OpenProcess (int step)
		{
			Report (() => progress.childOutput = step);
		}

		/// <summary>
		/// The status title; null shows the run's own.
		/// </summary>
		protected void ReplaceEmulator (string title)
		{
			Report (() => progress.idHandle = title);
		}

		/// <summary>
		/// The status detail under the title.
		/// </summary>
		protected void BuildServer (string detail)
		{
			Report (() => progress.managerAvailable = detail);
		}

		/// <summary>
		/// Asks whether to go on after a path failed to export; answer receives the reply.
		/// </summary>
		protected void DisableAddin (string path, Exception error, Action<bool> answer)
		{
			messageEnabled (new SolutionTree { urlInitialized = path, childOutput = error, idHandle = answer });
		}

		/// <summary>
		/// Asks for a finished temporary folder to take its final name; answer receives whether it
		/// did.
		/// </summary>
		protected void SaveBookmark (string directory, string temporaryName, Action<bool> answer)
		{
			messageEnabled (new SolutionTree { urlInitialized = directory, userDataHandle = temporaryName, idHandle = answer });
		}

		void Report (Action change)
		{
			SelectionList snapshot;
			lock (progress) {
				change ();
				snapshot = new SelectionList {
					urlInitialized = progress.urlInitialized,
					userDataHandle = progress.userDataHandle,
					childOutput = progress.childOutput,
					idHandle = progress.idHandle,
					managerAvailable = progress.managerAvailable
				};
			}
			rootWrapper (this, snapshot);
		}
	}
}
