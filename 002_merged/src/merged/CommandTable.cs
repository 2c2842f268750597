/*
 * Filters a sequence of DataViewModel items into an extraction set and tallies what was available,
 * selected and extracted, split by the deleted flag. Subclasses do the real work in AddNetwork and
 * HideControl. The public SearchCommand(a, b) runs first on both public paths: it refreshes
 * extractWords and creates a fresh shared BookmarkOptions. Later setting changes mutate that one
 * instance and raise CloseProcess with it, while ReduceGroup reports a message together with
 * either a file path or an exception and a callback.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Linq;

using norbera.presenter;

namespace merged
{
	public abstract class CommandTable : BuilderCollection, ProjectQueue
	{
		private BuilderProvider builderProvider;

		/// <summary>
		/// Empty delegates let both handlers be invoked directly without a null check, even with no
		/// subscribers.
		/// </summary>
		protected CommandTable()
		{
			closeProcessHandler = delegate { };
			reduceGroupHandler = delegate { };
		}

		protected BuilderProvider extractWords
		{
			get
			{
				return builderProvider;
			}
			private set
			{
				builderProvider = value;
			}
		}
		private ToolboxInvoker toolboxOptions;

		public ToolboxInvoker options
		{
			get
			{
				return toolboxOptions;
			}
			set
			{
				toolboxOptions = value;
			}
		}

		/// <summary>
		/// Filters, then hands the result to HideControl; unlike BuildControl, it makes no
		/// ResourceToken calls.
		/// </summary>
		public IEnumerable<string> GenerateDockingPane(IEnumerable<DataViewModel> a, StubList b)
		{
			var c = SearchCommand(a, b);

			return HideControl(c);
		}

		public void BuildControl(IEnumerable<DataViewModel> a, StubList b)
		{
			var c = SearchCommand(a, b);

			// The StoreCollection callback is registered before AddNetwork runs, and ConnectLine
			// is called only after AddNetwork returns, so any setting updates during the build go
			// through the BookmarkOptions created by the filtering call above.
			ResourceToken.yy.FormatMenuItem(new Action<StoreCollection>(SearchCommand));

			AddNetwork(c);

			ResourceToken.yy.ConnectLine();
		}

		public abstract string FormatMenuItem { get; }

		/// <summary>
		/// Worked example: with limit 2, level 1 and three selected non-deleted items, the first
		/// two are added, giving normalExtractedCount 2, while normalTotalSelectedCount reaches 3.
		/// </summary>
		public DataViewModel[] SearchCommand(IEnumerable<DataViewModel> a, StubList b)
		{
			extractWords = SymbolType.FormatMenuItem(b);
			bookmarkOptions = new BookmarkOptions();

			var extracted = new List<DataViewModel>();
			var level = AssistantType.fkt();

			// The predicate reports that the limit is reached; it captures extracted, so each call
			// sees the current count, including items added through the DisposeMemory branch. It
			// can only fire when level is at most 1.
			var d = new SelectionInvoker(delegate () { return level <= 1 && extracted.Count >= ActivatorResolver.variableHandle; });

			// With this flag the predicate is always false, so no limit applies.
			if (b.HasFlag(StubList.fontAvailable))
			{
				d = delegate () { return false; };
			}

			// Counters are reset on every call, so they describe only the latest filtering.
			normalExtractedCount = deletedExtractedCount = 0;
			deletedTotalSelectedCount = normalTotalSelectedCount = 0;
			totalAvailableCount = 0;

			foreach (var e in a)
			{
				// Items for which DisposeMemory returns false are added unconditionally and never
				// counted.
				if (!DisposeMemory(e))
				{
					extracted.Add(e);
					continue;
				}

				totalAvailableCount++;

				// Unselected items are skipped unless the options check passes; they still count
				// toward totalAvailableCount.
				if (!e.selected && !EditorConverter.FormatMenuItem(options, ToolboxInvoker.versionSet))
				{
					continue;
				}

				if (!d())
				{
					extracted.Add(e);

					if (e.deleted)
					{
						deletedExtractedCount++;
					}
					else
					{
						normalExtractedCount++;
					}
				}

				// Selected totals grow whether or not the item was added, so the totals can exceed
				// the extracted counts.
				if (e.deleted)
				{
					deletedTotalSelectedCount++;
				}
				else
				{
					normalTotalSelectedCount++;
				}
			}

			return extracted.ToArray();
		}

		public abstract void AddNetwork(DataViewModel[] p0);

		/// <summary>
		/// With the default true, every item goes through selection and the limit.
		/// </summary>
		protected virtual bool DisposeMemory(DataViewModel a)
		{
			return true;
		}

		public abstract IEnumerable<string> HideControl(DataViewModel[] p0);

		/// <summary>
		/// Uppercases the first character, so "solution" becomes "Solution"; SelectSolution must be
		/// non-empty, since index 0 is read.
		/// </summary>
		protected string SolutionFolderName { get { return SelectSolution[0].ToString().ToUpper() + this.SelectSolution.Substring(1); } }

		protected string ReduceActivity
		{
			get { return Path.Combine(extractDirectory, DisableForm); }
		}

		/// <summary>
		/// With both flags set this gives extractSourceDirectory combined with SolutionFolderName;
		/// with neither, "" is returned, and ReduceActivity is then just extractDirectory.
		/// </summary>
		protected string DisableForm
		{
			get
			{
				var a = new List<string>();

				if (this.options.HasFlag(ToolboxInvoker.lineID))
				{
					a.Add(extractSourceDirectory);
				}

				if (this.options.HasFlag(ToolboxInvoker.fontAvailable))
				{
					a.Add(SolutionFolderName);
				}

				if (a.Count <= 0)
				{
					return "";
				}

				return Path.Combine(a.ToArray());
			}
		}

		public string extractDirectory { get; set; }
		public string extractSourceDirectory { get; set; }
		public string FinalExtractionMessage { get; set; }

		public abstract int ExtractDeployment { get; }
		public abstract string SelectSolution { get; }
		public abstract string JoinMemory { get; }

		/// <summary>
		/// Linear membership test over RebuildDialog using ==.
		/// </summary>
		public bool ConnectLine(DVMTagAttribute a)
		{
			foreach (var b in RebuildDialog)
			{
				if (a == b)
				{
					return true;
				}
			}

			return false;
		}

		protected abstract DVMTagAttribute[] RebuildDialog { get; }
		public abstract bool ExtractPlugin { get; }

		/// <summary>
		/// Each call mutates and returns the same shared instance, not a copy.
		/// </summary>
		public Func<Action<BookmarkOptions>, BookmarkOptions> OptionsUpdater { get { return update => SearchCommand(update); } }

		/// <summary>
		/// Each of these setters changes one field on the shared options, then raises CloseProcess
		/// with this as sender.
		/// </summary>
		protected void SearchCommand(float a)
		{
			closeProcessHandler(this, SearchCommand(delegate (BookmarkOptions settings)
			{
				settings.variableHandle = a;
			}));
		}

		protected void SearchCommand(bool a)
		{
			closeProcessHandler(this, SearchCommand(delegate (BookmarkOptions settings)
			{
				settings.oz = a;
			}));
		}

		protected void SearchCommand(int a)
		{
			closeProcessHandler(this, SearchCommand(delegate (BookmarkOptions settings)
			{
				settings.pa = a;
			}));
		}

		protected void TestDevice(string a)
		{
			closeProcessHandler(this, SearchCommand(delegate (BookmarkOptions settings)
			{
				settings.pc = a;
			}));
		}

		protected void UnregisterClient(string a)
		{
			closeProcessHandler(this, SearchCommand(delegate (BookmarkOptions settings)
			{
				settings.uriList = a;
			}));
		}

		/// <summary>
		/// Its aeg goes to uriList and its uriList to pc, raising CloseProcess twice.
		/// </summary>
		private void SearchCommand(StoreCollection a)
		{
			UnregisterClient(a.aeg);
			TestDevice(a.uriList);
		}

		/// <summary>
		/// bookmarkOptions is created only by the filtering SearchCommand, so an update before that
		/// call runs against null.
		/// </summary>
		private BookmarkOptions SearchCommand(Action<BookmarkOptions> a)
		{
			a(bookmarkOptions);

			return bookmarkOptions;
		}

		private BookmarkOptions bookmarkOptions;

		public virtual ControlSettings SavePage(DriveHelper a)
		{
			extractWords = SymbolType.FormatMenuItem(a.attributes);

			return new ControlSettings();
		}

		private BookmarkList closeProcessHandler;

		public event BookmarkList CloseProcess { add { closeProcessHandler += value; } remove { closeProcessHandler -= value; } }

		private Action<SymbolDictionary> reduceGroupHandler;

		public event Action<SymbolDictionary> ReduceGroup { add { reduceGroupHandler += value; } remove { reduceGroupHandler -= value; } }

		protected void SearchCommand(string a, Exception b, Action<bool> d)
		{
			reduceGroupHandler(new SymbolDictionary { variableHandle = a, pd = b, pe = d });
		}

		protected void SearchCommand(string a, string b, Action<bool> d)
		{
			if (File.Exists(b))
			{
				reduceGroupHandler(new SymbolDictionary { variableHandle = a, uriList = b, pe = d });
			}
			else
			{
				// A missing file is reported as a FileNotFoundException carrying the path, rather
				// than as uriList.
				reduceGroupHandler(new SymbolDictionary { variableHandle = a, pd = new FileNotFoundException(WindowSite.FormatMenuItem(72119), b), pe = d });
			}
		}

		public int normalTotalSelectedCount { get; protected set; }
		public int deletedTotalSelectedCount { get; protected set; }

		public int normalExtractedCount { get; protected set; }
		public int deletedExtractedCount { get; protected set; }

		public int totalAvailableCount { get; protected set; }

		private CancellationToken cancellationToken;

		protected CancellationToken Cancellation { get { return cancellationToken; } }
		/// <summary>
		/// Write-only through the explicit interface; subclasses read the token via Cancellation.
		/// </summary>
		CancellationToken BuilderCollection.SelectXmlFile { set { cancellationToken = value; } }
	}
}
