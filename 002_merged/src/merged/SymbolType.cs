/*
 * Turns the tags a helper reports into export entries and later runs the chosen export for one
 * entry. Entries are built from each invoker's tags, each with the providers and collections that
 * support its tag, filtered by the precedence attributes on their types. Entries are handed to a
 * callback as XmlFileType objects whose delegates start a run. A run either hands off to a chosen
 * provider, which later streams data back through StubInfo, or narrows the collections to one and
 * drives each collection with a progress editor. Any failure is turned into grouped message text
 * by the exception wrapper.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace merged {
	public static class SymbolType
	{
		public static Action variableHandle = new Action(() => { });

		/// <summary>
		/// Built once at type initialisation. Wrapping the array in ReadOnlyCollection stops
		/// callers from replacing its entries.
		/// </summary>
		public static readonly ReadOnlyCollection<string> aab = new ReadOnlyCollection<string>(new string[] {
			WindowSite.FormatMenuItem(16654),
			WindowSite.FormatMenuItem(16661),
			WindowSite.FormatMenuItem(16668)
		});

		public static readonly ReadOnlyCollection<string> uriList = new ReadOnlyCollection<string>(new string[] {
			WindowSite.FormatMenuItem(16677),
			WindowSite.FormatMenuItem(16661)
		});

		public static readonly ReadOnlyCollection<string> versionInstance = new ReadOnlyCollection<string>(new string[] {
			WindowSite.FormatMenuItem(16684),
			WindowSite.FormatMenuItem(16661)
		});

		/// <summary>
		/// Passing false for useUserOverride makes this culture ignore any overrides in the user's
		/// regional settings.
		/// </summary>
		private static CultureInfo culture = new CultureInfo(WindowSite.FormatMenuItem(16693), false);

		/// <summary>
		/// For each invoker, builds its converters and reports one XmlFileType per converter to the
		/// callback. When the invoker's fontAvailable flag is set, it reports one per collection
		/// instead. Each XmlFileType carries delegates that later call the run method below: zz
		/// always, aaa only when the converter has providers.
		/// </summary>
		public static void FormatMenuItem(DriveHelper helper, Action<XmlFileType> callback, params ActivatorInvoker[] invokers)
		{
			foreach (ActivatorInvoker invoker in invokers)
			{
				List<DatabaseConverter> converters = SymbolType.FormatMenuItem(helper, invoker);
				for (int index = 0; index < converters.Count; index++)
				{
					DatabaseConverter converter = converters[index];
					// Read once per converter and captured by the zz delegate, so the -4 test
					// later uses this snapshot rather than a fresh value.
					int state = converter.zv.CheckPage(converter.zs);
					List<DatabaseConverter> split = new List<DatabaseConverter>();
					// Splits the converter into one entry per collection, in DisplayOrder order.
					// Example: collections with DisplayOrder 2, 0 and 1 give three entries ordered
					// 0, 1, 2. List.Sort is not stable, so entries with equal DisplayOrder may
					// come out in any order. If zu is empty, split stays empty and nothing is
					// reported for this converter.
					if (invoker.fontAvailable)
					{
						List<BuilderCollection> collections = new List<BuilderCollection>(converter.zu);
						collections.Sort((x, y) => SymbolType.FormatMenuItem(x).DisplayOrder.CompareTo(SymbolType.FormatMenuItem(y).DisplayOrder));
						foreach (BuilderCollection collection in collections)
						{
							DatabaseConverter copy = converter.FormatMenuItem();
							// Gives each split entry a one-element zu, so a run started from it
							// sees only that collection.
							copy.zu = new BuilderCollection[] {
								collection
							};
							split.Add(copy);
						}
					}
					else
					{
						split.Add(converter);
					}
					foreach (DatabaseConverter item in split)
					{
						XmlFileType file = new XmlFileType
						{
							descriptor = converter.zs,
							exCount = state,
							zz = new ControlTree((text, done) =>
							{
								// In the -4 state, the delegate calls helper.SelectSolution with
								// the tag and starts no run.
								if (state == -4)
								{
									helper.SelectSolution(converter.zs);
									return;
								}
								// choose is false here, so the run method never picks a provider
								// and goes straight to local extraction with no stream args.
								SymbolType.FormatMenuItem(item, text, false, null, null, null);
							}),
							extractOutputType = item.zu[0].get_JoinMemory()
						};
						// The aaa delegate exists only when the converter has providers. It runs
						// with choose true and passes the file, so the progress text can include
						// its exCount.
						if (item.zt.Length != 0)
						{
							file.aaa = new MenuContext((text, token) => SymbolType.FormatMenuItem(item, text, true, token, file, null));
						}
						else
						{
							file.aaa = null;
						}
						callback(file);
					}
				}
			}
		}

		/// <summary>
		/// Queues the whole run on the thread handler and returns at once. It stops early if
		/// zv.ExtractPlugin rejects the tag. With a provider, it runs that provider under a
		/// progress display and, on success, registers a stream callback that later performs the
		/// extraction. Without one, it extracts locally with the given args.
		/// </summary>
		public static void FormatMenuItem(DatabaseConverter converter, string name, bool choose, DeploymentToken token = null, XmlFileType file = null, StreamEventArgs args = null)
		{
			ActivatorResolver.akj.get_threadHandler().CheckPage(new LineLayout(() =>
			{
				if (!converter.zv.ExtractPlugin(converter.zs))
				{
					return;
				}
				ToolboxProvider[] providers = converter.zt;
				ToolboxProvider provider = null;
				// With choose false, or with no providers, provider stays null and the provider
				// branch is skipped. With more than one provider, the user picks; cancelling the
				// dialog ends the run.
				if (choose)
				{
					if (providers.Length > 1)
					{
						provider = SymbolType.Choose<ToolboxProvider>(providers, WindowSite.FormatMenuItem(16901));
						if (provider == null)
						{
							return;
						}
					}
					else if (providers.Length == 1)
					{
						provider = providers[0];
					}
				}
				if (provider != null)
				{
					// A null token sends progress to the main view's SearchCommand; otherwise
					// progress goes to the token's FormatAction.
					Action<bool, string> report = SymbolType.GetReporter(token);
					// Prefixes the message with the file's exCount and the string from id 2668.
					// Without a file the prefix is empty.
					string count = (file != null) ? (file.exCount + WindowSite.FormatMenuItem(2668)) : "";
					string extra = converter.zv.get_attributes().HasFlag(StubList.uriList) ? WindowSite.FormatMenuItem(16976) : "";
					Action stopProgress = PcitureHelper.FormatMenuItem(new Action<string>(text => report(true, text)), WindowSite.FormatMenuItem(16997), new Tuple<int, string>[]
					{
						new Tuple<int, string>(180000, string.Format(WindowSite.FormatMenuItem(17012), count, converter.zs.Plural, extra))
					});
					string error;
					// The wrapper catches every exception, so the stopProgress and report(false,
					// null) calls below run whether or not the provider succeeded.
					bool succeeded = SymbolType.FormatMenuItem(new LineLayout(() => provider.CheckPage(converter.zv)), converter.zs.Named, null, WindowSite.FormatMenuItem(17095), out error);
					stopProgress();
					report(false, null);
					if (succeeded)
					{
						AssistantType.eih.ConnectLine(WindowSite.FormatMenuItem(17095), WindowSite.FormatMenuItem(17110), converter.zs.Named, -1);
						provider.set_nativeShowOverride(token);
						// Each later stream callback is posted back onto the thread handler. The
						// StubInfo that wraps its args is disposed when the extraction returns.
						provider.IncreaseServer(converter.zu.Length != 0, new ControlTable(streamArgs =>
						{
							ActivatorResolver.akj.get_threadHandler().CheckPage(new LineLayout(() =>
							{
								using (StubInfo stubInfo = new StubInfo(streamArgs))
								{
									int level = AssistantType.fkt();
									// Example: level 2 with PcitureList.FormatMenuItem returning
									// true gives false; level 2 with it returning false gives
									// true; level 3 or higher gives true either way; below 2 gives
									// false.
									bool pick = level >= 2 && (!PcitureList.FormatMenuItem(converter.zv, StubList.uriList) || level >= 3);
									SymbolType.RunWithoutProgress(converter, name, pick, stubInfo);
								}
							}));
						}));
						return;
					}
					// On failure, the grouped error text from the wrapper is shown through the
					// dialog invoker, and nothing is extracted.
					EditorOptions.get_FormatMenuItem().Invoke(new DiskQueue(WindowSite.FormatMenuItem(13472), error, new Nullable<VectorContext>(), null, null));
					return;
				}
				// Local path. With null args, StubInfo starts no writer and Callback stays null
				// until Extract assigns it.
				using (StubInfo stubInfo = new StubInfo(args))
				{
					SymbolType.RunWithoutProgress(converter, name, false, stubInfo);
				}
			}));
		}

		private static Action<bool, string> GetReporter(DeploymentToken token) {
			if (token == null) {
				return new Action<bool, string>(ResourceToken.variableHandle.get_mainView().SearchCommand);
			}
			return new Action<bool, string>(token.FormatAction);
		}

		/// <summary>
		/// Concatenates the view models of every tag from helper.ReduceGroup that the collection
		/// accepts. SelectXmlFile is called here for each accepted tag, but the returned sequence
		/// is enumerated only when the caller iterates. No accepted tag gives an empty sequence.
		/// </summary>
		private static IEnumerable<DataViewModel> CollectViewModels(DriveHelper helper, BuilderCollection collection)
		{
			IEnumerable<DataViewModel> enumerable = Enumerable.Empty<DataViewModel>();
			foreach (DVMTagAttribute dvmtagAttribute in helper.ReduceGroup())
			{
				if (collection.ConnectLine(dvmtagAttribute))
				{
					enumerable = enumerable.Concat(helper.SelectXmlFile(dvmtagAttribute));
				}
			}
			return enumerable;
		}

		/// <summary>
		/// Builds the heading label by counting distinct names and distinct formats. Example: names
		/// A, B, C sharing format F give A + s + B + t + C + suffix(F), where s is the string from
		/// id 7402 and t the one from id 10812. A null format yields no suffix. The mixed case uses
		/// raw get_SelectSolution names, not names passed through ComponentEventArgs.ConnectLine.
		/// </summary>
		private static string DescribeCollections(IEnumerable<BuilderCollection> collections)
		{
			Func<string, string> suffix = value => (value != null) ? (WindowSite.FormatMenuItem(14688) + value) : "";
			IEnumerable<string> enumerable = collections.Select(c => ComponentEventArgs.ConnectLine(c.get_SelectSolution())).Distinct<string>();
			IEnumerable<string> enumerable2 = collections.Select(c => c.get_JoinMemory()).Distinct<string>();
			int num = enumerable.Count<string>();
			int num2 = enumerable2.Count<string>();
			if (num == 1 && num2 == 1)
			{
				return enumerable.First<string>() + suffix(enumerable2.First<string>());
			}
			if (num > 1 && num2 == 1)
			{
				return string.Join(WindowSite.FormatMenuItem(7402), enumerable.Take(num - 1)) + WindowSite.FormatMenuItem(10812) + enumerable.Last<string>() + suffix(enumerable2.First<string>());
			}
			if (num == 1 && num2 > 1)
			{
				return enumerable.First<string>() + WindowSite.FormatMenuItem(14688) + string.Join(WindowSite.FormatMenuItem(7402), enumerable2.Take(num2 - 1)) + WindowSite.FormatMenuItem(10812) + enumerable2.Last<string>();
			}
			IEnumerable<string> labels = collections.Select(c => c.get_SelectSolution() + suffix(c.get_JoinMemory()));
			return string.Join(WindowSite.FormatMenuItem(7402), labels.Take(collections.Count<BuilderCollection>() - 1)) + WindowSite.FormatMenuItem(10812) + labels.Last<string>();
		}

		/// <summary>
		/// Disables the main view's TestDevice for the whole selection and extraction. The finally
		/// block restores it even on an exception or an early return.
		/// </summary>
		private static void RunWithoutProgress(DatabaseConverter converter, string name, bool choose, StubInfo info)
		{
			ActivatorResolver.akj.get_mainView().set_TestDevice(false);
			try
			{
				SymbolType.SelectCollections(converter, name, choose, info);
			}
			finally
			{
				ActivatorResolver.akj.get_mainView().set_TestDevice(true);
			}
		}

		/// <summary>
		/// Returns the preferred format for a tag, or null when none applies. Membership in
		/// ResourceToken.zb is checked before the two type-specific tags.
		/// </summary>
		private static string GetPreferredFormat(DVMTagAttribute attribute)
		{
			if (ResourceToken.zb.Contains(attribute))
			{
				return ActivatorResolver.akq.get_ConnectLine();
			}
			if (attribute == StreamAttribute.FormatMenuItem(typeof(Location)))
			{
				return ActivatorResolver.akq.get_ExtractPlugin();
			}
			if (attribute == StreamAttribute.FormatMenuItem(typeof(Appointment)))
			{
				return ActivatorResolver.akq.get_CheckPage();
			}
			return null;
		}

		/// <summary>
		/// Narrows the collections before extracting. If more than one remains and any lacks
		/// Combine, a single match on the preferred format is used; otherwise the user picks, and
		/// cancelling ends the run with nothing extracted. When every collection has Combine, all
		/// of them are kept.
		/// </summary>
		private static void SelectCollections(DatabaseConverter converter, string name, bool choose, StubInfo info) {
			BuilderProvider provider = SymbolType.FormatMenuItem(converter.zv.get_attributes());
			List<BuilderCollection> collections = new List<BuilderCollection>(converter.zu);
			if (collections.Count > 1)
			{
				bool flag = true;
				foreach (BuilderCollection collection in collections)
				{
					if (!SymbolType.FormatMenuItem(collection).Combine)
					{
						flag = false;
					}
				}
				if (!flag)
				{
					string preferred = SymbolType.GetPreferredFormat(converter.zs);
					if (preferred != null)
					{
						// Example: formats "csv" and "pdf" with preferred "PDF" match one item
						// case-insensitively, so no prompt appears. Two matches leave the full
						// list, and the user picks from all of the collections.
						List<BuilderCollection> list = collections.Where(c => string.Equals(c.get_JoinMemory(), preferred, StringComparison.OrdinalIgnoreCase)).ToList<BuilderCollection>();
						if (list.Count == 1)
						{
							collections = list;
						}
					}
					if (collections.Count > 1)
					{
						BuilderCollection builderCollection = SymbolType.Choose<BuilderCollection>(collections.ToArray(), WindowSite.FormatMenuItem(14697) + provider.variableHandle + WindowSite.FormatMenuItem(14760));
						if (builderCollection == null)
						{
							return;
						}
						collections = new List<BuilderCollection>
						{
							builderCollection
						};
					}
				}
			}
			// In the streamed case, each collection first produces its lines, which info.Callback
			// feeds into StubInfo's queue. The wrapper catches failures, so one failing collection
			// doesn't stop the others. A final Continuation message then defers Extract until the
			// writer reports.
			if (info.Args != null)
			{
				foreach (BuilderCollection collection in collections)
				{
					collection.set_options(converter.variableHandle);
					collection.set_extractDirectory("");
					string value;
					SymbolType.FormatMenuItem(new LineLayout(() =>
					{
						foreach (string line in collection.GenerateDockingPane(info.Args.variableHandle, converter.zv.get_attributes()))
						{
							info.Callback(new DeploymentTree
							{
								variableHandle = line
							});
						}
					}), collection.get_SelectSolution(), collection.get_JoinMemory(), provider.variableHandle.ToLower(), out value);
				}
				// StubInfo.Handle runs this Continuation on the calling thread, after closing the
				// line queue and blocking on the writer's result. Extract runs only if the writer
				// called Complete, not Cancel.
				info.Callback(new DeploymentTree
				{
					Continuation = () => SymbolType.Extract(provider, converter, name, choose, info, collections)
				});
				return;
			}
			SymbolType.Extract(provider, converter, name, choose, info, collections);
		}

		/// <summary>
		/// Drives the chosen collections in order under one progress editor, then shows a summary
		/// and opens any output folders. The editor's list holds a title line followed by each
		/// collection's step names. The progress handler maps each collection's step index onto
		/// that flattened list.
		/// </summary>
		private static void Extract(BuilderProvider provider, DatabaseConverter converter, string name, bool choose, StubInfo info, IList<BuilderCollection> collections)
		{
			// sync and finished make sure no progress update overwrites the editor status once
			// cancellation or the final summary has set finished.
			object sync = new object();
			bool finished = false;
			string title = provider.variableHandle + WindowSite.FormatMenuItem(14789);
			// A null step array becomes empty, so the offsets computed in the progress handler
			// still add up.
			List<string[]> steps = collections.Select(c => c.SavePage(converter.zv).variableHandle ?? new string[0]).ToList();
			int current = -1;
			AddinEditor editor = ResourceToken.variableHandle.get_mainView().ReduceActivity();
			editor.set_SelectXmlFile(true);
			string defaultStatus = WindowSite.FormatMenuItem(14800);
			editor.set_BuildControl(provider.uriList + WindowSite.FormatMenuItem(2668) + SymbolType.DescribeCollections(collections));
			editor.set_FormatMenuItem(new string[] { title }.Concat(steps.SelectMany(s => s)).ToArray());
			CancellationTokenSource cancellation = new CancellationTokenSource();
			// Example: step lengths [3, 2], current 1 and pa 0 give lineID 3 + 0 + 1 = 4, the
			// first step of the second collection; index 0 is the title line. While current is -1,
			// the title line is selected.
			BookmarkList progress = (sender, options) =>
			{
				int lineID;
				if (current >= 0)
				{
					lineID = steps.Take(current).Sum(s => s.Length) + options.pa + 1;
				}
				else
				{
					lineID = 0;
				}
				editor.set_ConnectLine(lineID);
				editor.set_SelectXmlFile(options.oz);
				if (!options.oz)
				{
					// Overall fraction across collections. Example: 2 collections, current 1 and
					// variableHandle 0.5 give (0.5 + 1) / 2 = 0.75. It is float division because
					// variableHandle is a float.
					editor.set_ExtractPlugin((options.variableHandle + current) / collections.Count);
				}
				lock (sync)
				{
					if (!finished)
					{
						editor.ExtractDeployment(options.pc ?? defaultStatus, options.uriList);
					}
				}
			};
			BookmarkOptions bookmarkOptions = new BookmarkOptions();
			bookmarkOptions.oz = true;
			bookmarkOptions.uriList = null;
			bookmarkOptions.variableHandle = 0f;
			bookmarkOptions.pa = 0;
			bookmarkOptions.pc = WindowSite.FormatMenuItem(14923);
			progress(null, bookmarkOptions);
			string directory;
			// In the streamed case, output goes to a new GUID-named folder under
			// EditorOptions.CheckPage(). Locally, Callback is replaced with one that calls
			// tree.pe(true), and the directory comes from PcitureHelper. A false result from
			// PcitureHelper calls editor.SavePage() and stops the run.
			if (info.Args != null)
			{
				string eg = EditorOptions.CheckPage();
				Guid guid = Guid.NewGuid();
				directory = Path.Combine(eg, guid.ToString());
			}
			else
			{
				info.Callback = tree => tree.pe(true);
				if (!PcitureHelper.FormatMenuItem(out directory, EditorConverter.FormatMenuItem(converter.variableHandle, ToolboxInvoker.idAvailable)))
				{
					editor.SavePage();
					return;
				}
			}
			// If converter.variableHandle tests positive for versionSet, the count comes from
			// CountAvailable, which may block; otherwise it counts the selected view models.
			int num = EditorConverter.FormatMenuItem(converter.variableHandle, ToolboxInvoker.versionSet) ? SymbolType.CountAvailable(converter.zv, new DVMTagAttribute[]
			{
				converter.zs
			}) : SymbolType.CountSelected(converter.zv, new DVMTagAttribute[]
			{
				converter.zs
			});
			string singular = converter.zs.Singular;
			string plural = converter.zs.Plural;
			// With nothing to extract, it shows a message naming the plural tag and the source,
			// sets the final state and returns before any collection runs.
			if (num == 0)
			{
				editor.set_BuildControl(WindowSite.FormatMenuItem(14952) + provider.variableHandle.ToLower());
				editor.ExtractDeployment(WindowSite.FormatMenuItem(14975) + plural + WindowSite.FormatMenuItem(15004) + provider.variableHandle.ToLower() + WindowSite.FormatMenuItem(15013) + converter.zv.get_sourceName(), "");
				editor.set_SelectSolution(VectorContext.uriList);
				editor.set_ReduceGroup(true);
				return;
			}
			Uri uri = NetworkService.ezi(converter.zs);
			if (uri != null)
			{
				// The name is lower-cased with spaces turned into hyphens, so "My Phone" becomes
				// "my-phone". A false result from the check, or an empty collection list, ends the
				// run.
				if (!ActivatorResolver.ako.FormatMenuItem(AssistantFactory.FormatMenuItem(singular, plural, converter.zv.get_attributes(), num, uri), name.Replace(' ', '-').ToLower(), true) || collections.Count == 0)
				{
					editor.SavePage();
					return;
				}
			}
			else if (!ActivatorResolver.ako.FormatMenuItem(AssistantFactory.FormatMenuItem(singular, plural, converter.zv.get_attributes(), num, ActivatorResolver.aki[converter.zs]), name.Replace(' ', '-').ToLower(), true) || collections.Count == 0)
			{
				editor.SavePage();
				return;
			}
			// Cancellation is offered only when every collection's get_ExtractPlugin is true. The
			// handler runs on the thread pool and sets finished under the lock before cancelling,
			// so later progress updates can't replace its status text.
			if (collections.All((BuilderCollection o) => o.get_ExtractPlugin()))
			{
				foreach (BuilderCollection current2 in collections)
				{
					current2.set_SelectXmlFile(cancellation.Token);
				}
				editor.set_GenerateDockingPane(true);
				editor.add_JoinMemory(new Action(() => Task.Run(() =>
				{
					lock (sync)
					{
						finished = true;
						cancellation.CancelAfter(0);
						editor.ExtractDeployment(WindowSite.FormatMenuItem(17127), "");
					}
				})));
			}
			BookmarkOptions bookmarkOptions2 = new BookmarkOptions();
			bookmarkOptions2.oz = true;
			bookmarkOptions2.uriList = null;
			bookmarkOptions2.variableHandle = 0f;
			bookmarkOptions2.pa = 0;
			bookmarkOptions2.pc = provider.uriList + WindowSite.FormatMenuItem(15036);
			progress(null, bookmarkOptions2);
			current = 0;
			List<string> list = new List<string>();
			List<string> list2 = new List<string>();
			List<int> list3 = new List<int>();
			// Copies each item with a null Continuation, so StubInfo.Handle never treats a data
			// item as the final message.
			Action<SymbolDictionary> action = item => info.Callback(DeploymentTree.Copy(item));
			for (current = 0; current < collections.Count; current++)
			{
				BuilderCollection collection = collections[current];
				collection.set_options(converter.variableHandle);
				if (choose && EditorConverter.FormatMenuItem(collection.get_options(), ToolboxInvoker.versionSet))
				{
					// XOR runs only when versionSet is set, so it clears that flag for choose
					// runs.
					collection.set_options(collection.get_options() ^ ToolboxInvoker.versionSet);
				}
				// The progress and item handlers are attached only for this collection's run and
				// removed after it, so events raised later don't reach this editor or callback.
				collection.add_CloseProcess(progress);
				collection.add_ReduceGroup(action);
				collection.set_extractDirectory(directory);
				collection.set_extractSourceDirectory(converter.zw);
				// Deferred so the view models are fetched only when BuildControl runs: from the
				// stream args when present, otherwise from the helper for this collection.
				Func<IEnumerable<DataViewModel>> models = () =>
				{
					if (info.Args != null)
					{
						return info.Args.variableHandle;
					}
					return SymbolType.CollectViewModels(converter.zv, collection);
				};
				string value;
				bool flag3 = SymbolType.FormatMenuItem(new LineLayout(() => collection.BuildControl(models(), converter.zv.get_attributes())), collection.get_SelectSolution(), collection.get_JoinMemory(), provider.variableHandle.ToLower(), out value);
				collection.remove_CloseProcess(progress);
				collection.remove_ReduceGroup(action);
				// Records get_ExtractDeployment on success and -1 on exception. The outcome checks
				// below and the folder-opening loop read these values.
				list3.Add(flag3 ? collection.get_ExtractDeployment() : -1);
				string format;
				if (!flag3)
				{
					format = WindowSite.FormatMenuItem(15047) + value;
				}
				else
				{
					format = WindowSite.FormatMenuItem(15084);
				}
				object[] array3 = new object[6];
				// Example: 8 extracted of 10 selected, with totalAvailableCount 0 or more, gives
				// "8" + the string from id 15119 + "10". Equal counts show just the extracted
				// count.
				if (collection.get_normalExtractedCount() != collection.get_normalTotalSelectedCount() && collection.get_totalAvailableCount() >= 0)
				{
					array3[0] = collection.get_normalExtractedCount() + WindowSite.FormatMenuItem(15119) + collection.get_normalTotalSelectedCount();
				}
				else
				{
					array3[0] = collection.get_normalExtractedCount().ToString();
				}
				array3[1] = collection.get_SelectSolution();
				array3[2] = ((collection.get_JoinMemory() != null) ? (WindowSite.FormatMenuItem(14688) + collection.get_JoinMemory()) : "");
				array3[3] = ((collection.get_deletedExtractedCount() > 0) ? (WindowSite.FormatMenuItem(2668) + collection.get_SelectSolution() + WindowSite.FormatMenuItem(15128) + collection.get_deletedExtractedCount() + WindowSite.FormatMenuItem(15135)) : "");
				array3[4] = provider.versionInstance.ToLower();
				array3[5] = provider.uriList.ToLower();
				list2.Add(string.Format(format, array3));
				if (!string.IsNullOrEmpty(collection.get_FinalExtractionMessage()))
				{
					list2.Add(collection.get_FinalExtractionMessage());
				}
				SymbolType.LogResult(flag3, collection, name, provider);
				// The directory carried forward is whatever the previous collection ended with,
				// and the next collection is given it. The list keeps each distinct directory
				// once.
				directory = collection.get_extractDirectory();
				if (!list.Contains(collection.get_extractDirectory()))
				{
					list.Add(collection.get_extractDirectory());
				}
			}
			string value2;
			VectorContext pattern;
			// Cancellation takes priority and discards the per-collection messages. Otherwise the
			// results give an all-1 outcome, an all-failed outcome or a mixed one.
			if (cancellation.IsCancellationRequested)
			{
				value2 = WindowSite.FormatMenuItem(15152);
				pattern = VectorContext.uriList;
				list2 = new List<string>();
			}
			else if (list3.TrueForAll((int cp2) => cp2 == 1))
			{
				value2 = WindowSite.FormatMenuItem(15171);
				pattern = VectorContext.fontAvailable;
			}
			else if (list3.TrueForAll((int cp2) => cp2 == -1))
			{
				value2 = WindowSite.FormatMenuItem(15192);
				pattern = VectorContext.versionSet;
			}
			else
			{
				value2 = WindowSite.FormatMenuItem(15205);
				pattern = VectorContext.idAvailable;
			}
			lock (sync)
			{
				finished = true;
				editor.set_GenerateDockingPane(false);
				editor.set_BuildControl(provider.fontAvailable + WindowSite.FormatMenuItem(2668) + value2);
				editor.ExtractDeployment(string.Join(WindowSite.FormatMenuItem(15256), list2.ToArray()), "");
				editor.set_SelectSolution(pattern);
				editor.set_ReduceGroup(true);
			}
			// Only local runs open folders. Each recorded directory whose matching result isn't -1
			// and that exists is opened with Process.Start, and any exception from that is
			// ignored.
			if (info.Args == null)
			{
				for (int j = 0; j < list.Count; j++)
				{
					if (list3[j] != -1)
					{
						string path = list[j];
						try
						{
							if (Directory.Exists(path))
							{
								System.Diagnostics.Process.Start(path);
							}
						}
						catch
						{
						}
					}
				}
			}
		}

		/// <summary>
		/// Lazy iterator over the helper's tags. Without expand, each tag is yielded with itself as
		/// its only parent. With expand, each selected view model whose exact runtime type is not
		/// in excluded yields the tag for that type and its parents. Subclasses of an excluded type
		/// are not skipped, and several selected models of one type yield repeated tokens.
		/// </summary>
		private static IEnumerable<ProjectToken> EnumerateSelected(bool expand, DriveHelper helper, params Type[] excluded) {
			foreach (DVMTagAttribute parent in helper.ReduceGroup())
			{
				if (!expand)
				{
					yield return new ProjectToken(parent, new List<DVMTagAttribute>
					{
						parent
					});
					continue;
				}
				List<DataViewModel> list = new List<DataViewModel>(helper.SelectXmlFile(parent));
				for (int num = 0; num < list.Count; num++)
				{
					if (list[num].selected)
					{
						Type left = list[num].GetType();
						bool flag = false;
						foreach (Type type in excluded)
						{
							if (type == left)
							{
								flag = true;
							}
						}
						if (!flag)
						{
							DVMTagAttribute child = StreamAttribute.FormatMenuItem(left);
							IEnumerable<DVMTagAttribute> parents = StreamAttribute.fcd(left);
							yield return new ProjectToken(child, new List<DVMTagAttribute>(parents));
						}
					}
				}
			}
		}

		/// <summary>
		/// Blocks the calling thread until no tag's count from helper.CheckPage is -2, then returns
		/// the sum. It recomputes one tag per ConnectLine event, or all tags when the event carries
		/// none. If the first direct call already settles every count, the event is set before
		/// WaitOne and the method returns at once. Example: 5 and -2, then an event for the second
		/// tag giving 3, returns 8.
		/// </summary>
		private static int CountAvailable(DriveHelper helper, params DVMTagAttribute[] tags) {
			Dictionary<DVMTagAttribute, int> dictionary = new Dictionary<DVMTagAttribute, int>();
			AutoResetEvent autoResetEvent = new AutoResetEvent(false);
			SolutionQueue toolboxList = null;
			toolboxList = delegate(bool changed, DVMTagAttribute tag)
			{
				if (tag != null)
				{
					dictionary[tag] = helper.CheckPage(tag);
				}
				else
				{
					foreach (DVMTagAttribute item in tags)
					{
						dictionary[item] = helper.CheckPage(item);
					}
				}
				if (dictionary.All((KeyValuePair<DVMTagAttribute, int> kvp) => kvp.Value != -2))
				{
					helper.ConnectLine -= toolboxList;
					autoResetEvent.Set();
				}
			};
			helper.ConnectLine += toolboxList;
			toolboxList(false, null);
			autoResetEvent.WaitOne();
			return dictionary.Aggregate(0, (int sum, KeyValuePair<DVMTagAttribute, int> kvp) => sum + kvp.Value);
		}

		/// <summary>
		/// Counts selected view models across the tags, skipping DirectoryVM items. A tag listed
		/// twice is counted twice.
		/// </summary>
		private static int CountSelected(DriveHelper helper, params DVMTagAttribute[] tags) {
			int num = 0;
			foreach (DVMTagAttribute tag in tags) {
				List<DataViewModel> list = new List<DataViewModel>(helper.SelectXmlFile(tag));
				for (int i = 0; i < list.Count; i++)
				{
					if (!(list[i] is DirectoryVM) && list[i].selected)
					{
						num++;
					}
				}
			}
			return num;
		}

		/// <summary>
		/// Shows a dialog whose options are the items' labels, in array order, so the returned
		/// index maps directly back to items. A negative result returns null.
		/// </summary>
		private static A Choose<A>(A[] items, string title) where A : class, ProjectQueue
		{
			List<string> list = new List<string>();
			List<QueueSettings.DialogDictionary> list2 = new List<QueueSettings.DialogDictionary>();
			foreach (A item in items)
			{
				list.Add(item.get_FormatMenuItem());
				list2.Add(QueueSettings.DialogDictionary.variableHandle);
			}
			int num = EditorOptions.get_FormatMenuItem().Invoke(new DiskQueue("", title, new Nullable<VectorContext>(), list.ToArray(), list2.ToArray()));
			if (num < 0)
			{
				return default(A);
			}
			return items[num];
		}

		private static void LogResult(bool succeeded, BuilderCollection collection, string name, BuilderProvider provider)
		{
			string text = collection.get_SelectSolution() + ((collection.get_JoinMemory() != null) ? (WindowSite.FormatMenuItem(14688) + collection.get_JoinMemory()) : "");
			// A failure, and a success whose ExtractDeployment is -1, log the same text. A success
			// with 1 logs the all-success text, and any other value logs a third.
			string b2 = succeeded ? ((collection.get_ExtractDeployment() == 1) ? WindowSite.FormatMenuItem(15171) : ((collection.get_ExtractDeployment() == -1) ? WindowSite.FormatMenuItem(15302) : WindowSite.FormatMenuItem(15261))) : WindowSite.FormatMenuItem(15302);
			AssistantType.eih.ConnectLine(provider.variableHandle.ToLower() + ((name != null) ? (WindowSite.FormatMenuItem(15327) + name) : ""), text, b2, -1);
		}

		/// <summary>
		/// Returns a new BuilderProvider on each call, with its four strings resolved from fixed
		/// ids.
		/// </summary>
		public static BuilderProvider FormatMenuItem(StubList attributes)
		{
			return new BuilderProvider
			{
				variableHandle = WindowSite.FormatMenuItem(15340),
				uriList = WindowSite.FormatMenuItem(15355),
				versionInstance = WindowSite.FormatMenuItem(15376),
				fontAvailable = WindowSite.FormatMenuItem(15395)
			};
		}

		/// <summary>
		/// Runs the action and returns true with a null error. On an exception, each chain from
		/// DialogQueue.fha adds messages from the first rule that matches, tried in the order
		/// below. Only the fallback marks the exception unexpected, and then the whole exception is
		/// reported once. Identical messages are merged into one line with a count. Example: three
		/// chains giving the same text produce one line formatted with that text and 3.
		/// </summary>
		public static bool FormatMenuItem(LineLayout action, string name, string format, string target, out string error) {
			Exception exception;
			try {
				action();
				error = null;
				return true;
			} catch (Exception ex) {
				exception = ex;
			}
			bool unexpected = false;
			List<string> messages = new List<string>();
			foreach (Exception[] chain in DialogQueue.fha(exception))
			{
				Exception found;
				if ((found = chain.FirstOrDefault(x => x is BookmarkManager)) != null)
				{
					// These two database-related types are passed to DialogQueue with
					// versionInstance. Unexpected exceptions go with uriList at the end.
					DialogQueue.FormatMenuItem(found, DialogQueue.MenuItemList.versionInstance);
					messages.Add(WindowSite.FormatMenuItem(15416) + name + WindowSite.FormatMenuItem(15531));
				}
				else if ((found = chain.FirstOrDefault(x => x is Mono.Data.Sqlite.SqliteException)) != null)
				{
					DialogQueue.FormatMenuItem(found, DialogQueue.MenuItemList.versionInstance);
					messages.Add(WindowSite.FormatMenuItem(15416) + name + WindowSite.FormatMenuItem(15531));
				}
				else if ((found = chain.FirstOrDefault(x => x is SolutionInvoker)) != null)
				{
					messages.Add(string.Format(WindowSite.FormatMenuItem(15582), found.Message, target, name, (format == null) ? "" : (WindowSite.FormatMenuItem(15004) + format)));
				}
				else if ((found = chain.FirstOrDefault(x => x is FileNotFoundException)) != null)
				{
					messages.Add(WindowSite.FormatMenuItem(15671));
				}
				else if ((found = chain.FirstOrDefault(x => x is IOException)) != null)
				{
					messages.Add(string.Format(WindowSite.FormatMenuItem(15925), found.Message));
				}
				else if ((found = chain.FirstOrDefault(x => x is UnauthorizedAccessException)) != null)
				{
					messages.Add(string.Format(WindowSite.FormatMenuItem(15925), found.Message));
				}
				else if ((found = chain.FirstOrDefault(x => x is TaskCanceledException)) != null)
				{
					messages.Add(string.Format(WindowSite.FormatMenuItem(16012), found.Message));
				}
				else if ((found = chain.FirstOrDefault(x => x is BadImageFormatException)) != null)
				{
					messages.Add(WindowSite.FormatMenuItem(16079));
				}
				else if ((found = chain.FirstOrDefault(x => x is EmulatorEditor)) != null)
				{
					EmulatorEditor missing = found as EmulatorEditor;
					messages.Add(missing.etx.eug + WindowSite.FormatMenuItem(2671) + missing.etx.uriList);
				}
				else if ((found = chain.FirstOrDefault(x => x is CryptographicException)) != null)
				{
					messages.Add(WindowSite.FormatMenuItem(16333));
				}
				else
				{
					// Fallback: adds one line per exception in the chain, skipping the
					// AggregateException and TargetInvocationException wrappers.
					foreach (Exception inner in chain.Where(x => !(x is AggregateException) && !(x is TargetInvocationException)))
					{
						messages.Add(string.Format(WindowSite.FormatMenuItem(16579), inner.GetType().Name, inner.Message));
						unexpected = true;
					}
				}
			}
			if (unexpected)
			{
				DialogQueue.FormatMenuItem(exception, DialogQueue.MenuItemList.uriList);
			}
			IEnumerable<string> lines = messages.GroupBy(m => m).Select(g => string.Format(WindowSite.FormatMenuItem(16884), g.Key, g.Count<string>()));
			error = string.Join(Environment.NewLine, lines);
			return false;
		}

		/// <summary>
		/// Compares exact runtime types, so a subclass of type does not match.
		/// </summary>
		private static bool ContainsType(BuilderCollection[] collections, Type type)
		{
			foreach (BuilderCollection builderCollection in collections)
			{
				if (builderCollection.GetType() == type)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Builds one converter per distinct tag: invoker.zm's tags first, in order, then helper
		/// tags for which PcitureHelper.FormatMenuItem returns false on invoker.zn, only when
		/// invoker.versionInstance is set. The added list drops duplicates. Each converter then
		/// gets the providers and collections that support its tag, kept only at the top precedence
		/// unless the invoker's flag is set, then filtered with RemoveOverridden.
		/// </summary>
		public static List<DatabaseConverter> FormatMenuItem(DriveHelper helper, ActivatorInvoker invoker)
		{
			List<DatabaseConverter> converters = new List<DatabaseConverter>();
			List<DVMTagAttribute> added = new List<DVMTagAttribute>();
			Action<DVMTagAttribute> action = tag =>
			{
				if (!added.Contains(tag))
				{
					converters.Add(new DatabaseConverter
					{
						zs = tag,
						variableHandle = invoker.zp,
						zw = invoker.zq
					});
					added.Add(tag);
				}
			};
			List<DVMTagAttribute> list = new List<DVMTagAttribute>(helper.ReduceGroup());
			for (int i = 0; i < invoker.zm.Count; i++)
			{
				action(invoker.zm[i]);
			}
			foreach (DVMTagAttribute tag in list)
			{
				if (!PcitureHelper.FormatMenuItem(invoker.zn, new Predicate<object>(item => (item as DVMTagAttribute).Equals(tag))) && invoker.versionInstance)
				{
					action(tag);
				}
			}
			foreach (DatabaseConverter databaseConverter in converters)
			{
				List<ToolboxProvider> list2 = SymbolType.FilterSupporting<ToolboxProvider>(ResourceToken.za, databaseConverter.zs);
				List<BuilderCollection> list3 = SymbolType.FilterSupporting<BuilderCollection>(ResourceToken.yz, databaseConverter.zs);
				if (!invoker.uriList)
				{
					list2 = SymbolType.KeepHighestPrecedence<ToolboxProvider>(list2);
				}
				if (!invoker.zl)
				{
					list3 = SymbolType.KeepHighestPrecedence<BuilderCollection>(list3);
				}
				SymbolType.RemoveOverridden<ToolboxProvider>(ref list2);
				SymbolType.RemoveOverridden<BuilderCollection>(ref list3);
				databaseConverter.zt = list2.ToArray();
				databaseConverter.zu = list3.ToArray();
				databaseConverter.zv = helper;
			}
			return converters;
		}

		/// <summary>
		/// Removes items whose Precedence is below the list's highest and whose AlwaysOverride is
		/// set. i-- keeps the index on the element that shifted into the removed slot. Example: [1
		/// with AlwaysOverride, 3, 2] becomes [3, 2]. After KeepHighestPrecedence all precedences
		/// are equal, so this removes nothing in that case.
		/// </summary>
		private static void RemoveOverridden<A>(ref List<A> items) where A : ProjectQueue
		{
			int num = 0;
			foreach (A item in items)
			{
				num = System.Math.Max(num, SymbolType.FormatMenuItem(item).Precedence);
			}
			for (int i = 0; i < items.Count; i++)
			{
				ComponentStream activatorTable = SymbolType.FormatMenuItem(items[i]);
				if (activatorTable.Precedence < num && activatorTable.AlwaysOverride)
				{
					items.RemoveAt(i--);
				}
			}
		}

		/// <summary>
		/// Keeps the input order of the items for which ConnectLine(attribute) is true.
		/// </summary>
		private static List<A> FilterSupporting<A>(IEnumerable<A> items, DVMTagAttribute attribute) where A : ProjectQueue
		{
			List<A> list = new List<A>();
			foreach (A item in items)
			{
				if (item.ConnectLine(attribute))
				{
					list.Add(item);
				}
			}
			return list;
		}

		/// <summary>
		/// Keeps every item tied at the highest Precedence, clearing the list whenever a higher one
		/// appears. Example: precedences 2, 5, 5, 3 keep both 5s. Because the running maximum
		/// starts at 0, items with negative Precedence are never kept.
		/// </summary>
		private static List<A> KeepHighestPrecedence<A>(IEnumerable<A> items) where A : ProjectQueue {
			int num = 0;
			List<A> list = new List<A>();
			foreach (A item in items) {
				ComponentStream activatorTable = SymbolType.FormatMenuItem(item);
				if (activatorTable.Precedence >= num) {
					if (activatorTable.Precedence > num) {
						num = activatorTable.Precedence;
						list.Clear();
					}
					list.Add(item);
				}
			}
			return list;
		}

		/// <summary>
		/// Reads the first ComponentStream on the item's type, including inherited ones. A type
		/// without the attribute gets a fresh ComponentStream(0, false, false, 0) on each call.
		/// </summary>
		public static ComponentStream FormatMenuItem(ProjectQueue item)
		{
			object[] customAttributes = item.GetType().GetCustomAttributes(typeof(ComponentStream), true);
			if (customAttributes.Length == 0)
			{
				return new ComponentStream(0, false, false, 0);
			}
			return customAttributes[0] as ComponentStream;
		}

		/// <summary>
		/// Connects the extraction to a stream writer running on the thread handler. Handle queues
		/// lines for the writer and stores answers, and the writer pulls lines and asks for answers
		/// by key. completion holds the writer's outcome: true from Complete, false from Cancel.
		/// Either side may create an answer entry first.
		/// </summary>
		private sealed class StubInfo : IDisposable
		{
			public readonly StreamEventArgs Args;

			private TaskCompletionSource<bool> completion;

			public Action<SymbolType.DeploymentTree> Callback;

			private BlockingCollection<string> lines;

			private Dictionary<string, TaskCompletionSource<SymbolType.StubInfo.ProjectInfo>> answers;

			private bool disposed;

			/// <summary>
			/// With non-null args, the constructor sets Callback to Handle and posts Run to the
			/// thread handler. With null args, nothing starts and Callback stays null.
			/// </summary>
			public StubInfo(StreamEventArgs args)
			{
				this.completion = new TaskCompletionSource<bool>();
				this.lines = new BlockingCollection<string>();
				this.answers = new Dictionary<string, TaskCompletionSource<SymbolType.StubInfo.ProjectInfo>>();
				this.Args = args;
				if (args != null)
				{
					this.Callback = new Action<SymbolType.DeploymentTree>(this.Handle);
					ActivatorResolver.akj.get_threadHandler().CheckPage(new LineLayout(this.Run));
				}
			}

			public void Dispose()
			{
				this.Close();
			}

			/// <summary>
			/// Runs only once, because of the disposed flag checked under the answers lock. An
			/// answer that was set and not yet used has Done called with false. TrySetException
			/// then faults every pending entry, so blocked Ask calls throw, and it does nothing on
			/// entries that already completed.
			/// </summary>
			private void Close()
			{
				lock (this.answers)
				{
					if (this.disposed)
					{
						return;
					}
					this.disposed = true;
					foreach (TaskCompletionSource<SymbolType.StubInfo.ProjectInfo> current in this.answers.Values)
					{
						if (current.Task.Status == TaskStatus.RanToCompletion)
						{
							SymbolType.StubInfo.ProjectInfo result = current.Task.Result;
							if (result.Done != null)
							{
								result.Done(false);
								result.Done = null;
							}
						}
						current.TrySetException(new InvalidOperationException(WindowSite.FormatMenuItem(16704)));
					}
				}
			}

			/// <summary>
			/// Handles three kinds of message. A Continuation closes the line queue and blocks
			/// until the writer finishes. A message with both strings stores an answer under its
			/// key; a second answer for the same key makes SetResult throw. Anything else is queued
			/// as a line. After disposal, an answer gets pe(false) instead.
			/// </summary>
			private void Handle(SymbolType.DeploymentTree tree)
			{
				if (tree.Continuation != null)
				{
					this.lines.CompleteAdding();
					if (this.completion.Task.Result)
					{
						tree.Continuation();
					}
					return;
				}
				if (tree.variableHandle != null && tree.uriList != null)
				{
					lock (this.answers)
					{
						if (this.disposed)
						{
							tree.pe(false);
							return;
						}
						if (!this.answers.ContainsKey(tree.variableHandle))
						{
							this.answers[tree.variableHandle] = new TaskCompletionSource<SymbolType.StubInfo.ProjectInfo>();
						}
						TaskCompletionSource<SymbolType.StubInfo.ProjectInfo> taskCompletionSource = this.answers[tree.variableHandle];
						taskCompletionSource.SetResult(new SymbolType.StubInfo.ProjectInfo
						{
							Answer = tree.uriList,
							Done = tree.pe
						});
					}
					return;
				}
				this.lines.Add(tree.variableHandle);
			}

			/// <summary>
			/// Hands the writer a consuming enumerable that blocks until lines arrive and ends
			/// after CompleteAdding, along with delegates for Complete, Ask and Cancel.
			/// </summary>
			private void Run()
			{
				ServerDesigner writer = this.Args.ph;
				BuilderOptions options = new BuilderOptions
				{
					variableHandle = this.lines.GetConsumingEnumerable()
				};
				options.pi = new Action(this.Complete);
				options.pj = new Func<string, string>(this.Ask);
				options.uriList = new Action(this.Cancel);
				writer(options);
			}

			private void Complete()
			{
				this.completion.SetResult(true);
			}

			/// <summary>
			/// Creates the entry under the lock but waits on Task.Result outside it, so Handle can
			/// take the lock and set the answer. Done is called with true and cleared, so a later
			/// Close does not call it again with false. After disposal the wait throws instead.
			/// </summary>
			private string Ask(string project)
			{
				lock (this.answers)
				{
					if (this.disposed)
					{
						throw new InvalidOperationException(WindowSite.FormatMenuItem(16787));
					}
					if (!this.answers.ContainsKey(project))
					{
						this.answers[project] = new TaskCompletionSource<SymbolType.StubInfo.ProjectInfo>();
					}
				}
				SymbolType.StubInfo.ProjectInfo result = this.answers[project].Task.Result;
				lock (result)
				{
					if (result.Done != null)
					{
						result.Done(true);
						result.Done = null;
					}
				}
				return result.Answer;
			}

			/// <summary>
			/// Setting false first makes a pending Continuation skip Extract. Close then releases
			/// every waiting Ask.
			/// </summary>
			private void Cancel()
			{
				this.completion.TrySetResult(false);
				this.Close();
			}

			/// <summary>
			/// Answer is what Ask returns. Done is called once: with true when Ask consumes the
			/// answer, or with false by Close if it was never consumed.
			/// </summary>
			private sealed class ProjectInfo
			{
				public string Answer;

				public Action<bool> Done;
			}
		}

		/// <summary>
		/// A non-null Continuation marks the last message for StubInfo.Handle. Copy clears it and
		/// copies the other fields.
		/// </summary>
		private sealed class DeploymentTree : SymbolDictionary
		{
			public Action Continuation;

			public static SymbolType.DeploymentTree Copy(SymbolDictionary item)
			{
				return new SymbolType.DeploymentTree
				{
					variableHandle = item.variableHandle,
					uriList = item.uriList,
					pd = item.pd,
					Continuation = null,
					pe = item.pe
				};
			}
		}

		/// <summary>
		/// Pairs a tag with its parent tags, as yielded by EnumerateSelected.
		/// </summary>
		private sealed class ProjectToken
		{
			public readonly DVMTagAttribute Attribute;

			public readonly List<DVMTagAttribute> Parents;

			public ProjectToken(DVMTagAttribute attribute, List<DVMTagAttribute> parents)
			{
				this.Attribute = attribute;
				this.Parents = parents;
			}
		}
	}
}
