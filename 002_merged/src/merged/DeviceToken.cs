/*
 * Runs application startup. It configures error reporting, builds the layout, and then hands a
 * deferred presentation step to the main view. That step creates the service token, wires the view
 * controllers and starts background loading. State is shared through static fields: aku holds the
 * layout that almost every later step reads. The controllers in ala through alj exist from type
 * initialization, while akw, akx, stubStream, storeTable and alb stay null until the presentation
 * step runs. A few command-line switches, found by TryGetArgument, alter the token and some global
 * services.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using Foundation;
using AppKit;
using CoreGraphics;

namespace merged
{
	public static class DeviceToken
	{
		public static readonly int lockCollection = 4;
		
		
		public static DirectoryList ala = new DirectoryList();
		
		public static TreeNodeEventArgs alc = new TreeNodeEventArgs();
		
		public static Obneto.VectorContext ald = new Obneto.VectorContext();
		
		public static StreamEditor ale = new StreamEditor();
		
		public static CommandConverter alf = new CommandConverter();

		public static ControlTable alg = new ControlTable();
		
		public static ImageTable alh = new ImageTable();

		public static DeploymentSettings ali = new DeploymentSettings();
		
		public static BuilderManager alj = new BuilderManager();

		public static string all = PartitionFactory.ToggleRegistry(23116);
		
		/// <summary>
		/// Set from createLayout during startup; Platform and the presentation step both read it,
		/// so it must be assigned before either is used.
		/// </summary>
		public static AddinLayout aku;

		public static ActionDesigner akw;
		
		public static FunctionLayout akx;
		
		/// <summary>
		/// Assigned only inside the presentation step, together with storeTable, akw and akx, and
		/// null before that step runs.
		/// </summary>
		private static StubStream stubStream;
		
		private static StoreTable storeTable;
		
		public static ProcessTree alb;
		
		private static NodeCollection nodeCollection;
		
		private static bool presentationCompleted = false;	
		
		
		public static NodeCollection Settings
		{
			// Returns the explicitly set collection; when none has been set it falls back to
			// Platform, converted to NodeCollection.
			get => nodeCollection ?? (NodeCollection)Platform;
			set => nodeCollection = value;
		}
		
		
		public static norbera.services.ServerSerializer Platform
		{
			// Null while aku is still unset, because of the null-conditional access.
			get => aku?.platform;
		}
		
		
		/// <summary>
		/// Scans the process command line for an exact match of name and yields the argument after
		/// it. Returns true whenever the name is present, even as the last argument, and value is
		/// null in that case; e.g. args [app, -x] with name -x gives true and null.
		/// </summary>
		private static bool TryGetArgument(string name, out string value)
		{
			List<string> args = new List<string>(Environment.GetCommandLineArgs());
			if (args.Contains(name))
			{
				int index = 0;
				// The first occurrence wins; later repeats of the same name are ignored.
				for (int i = 0; i < args.Count; i++)
				{
					if (args[i] == name)
					{
						index = i + 1;
						break;
					}
				}
				
				value = index < args.Count ? args[index] : null;
				return true;
			}
			
			value = null;
			return false;
		}
		
		
		/// <summary>
		/// Set true only at the end of the presentation step; the private setter keeps code outside
		/// this class from changing it.
		/// </summary>
		public static bool PresentationCompleted
		{
			get { return presentationCompleted; }
			private set { presentationCompleted = value; }
		}
		
		
		/// <summary>
		/// Startup entry point. Error reporting is configured before createLayout runs, so
		/// createLayout can receive DialogQueue.fhc as its exception callback.
		/// </summary>
		public static void ToggleRegistry(RegistryScope invoker, LineList attribute, Func<Action<Exception>, AddinLayout> createLayout, Func<EditorDictionary> getEditorDictionary, Func<Assistant> getActivatorQueue)
		{
			// The URL and user-agent values are supplied as delegates, so they are read from
			// AssistantType when requested rather than captured now.
			PluginHelper pluginHelper = new PluginHelper();
			pluginHelper.dumpUrl = () => AssistantType.get_CloseProcess();
			pluginHelper.errorUrl = () => AssistantType.get_JoinMemory();
			pluginHelper.userAgent = () => AssistantType.FormatAction();
			pluginHelper.threadHandler = invoker;
			pluginHelper.messageFallback = attribute;

			EditorOptions.FormatMenuItem(pluginHelper, true);
			
			aku = createLayout(DialogQueue.fhc);
			
			// Must follow the assignment of aku, because the first delegate comes from
			// aku.platform; messages sent through the third delegate reach DialogQueue with a null
			// exception.
			PackageSet.AddDomain = new WindowFactory(aku.platform.image_processing.IncreaseFile, () => OutlineTable.DeleteBitmap(EditorOptions.FormatMenuItem(name: null)), message => DialogQueue.FormatMenuItem(message, DialogQueue.MenuItemList.versionInstance, (Exception)null));
			
			// Everything in this block is deferred. It is handed to PrintAssembly and does not run
			// inline here.
			Action presentation = () =>
			{
				AssistantType.MenuEditor connectionLayout = new AssistantType.MenuEditor()
				{
					variableHandle = PartitionFactory.ToggleRegistry(23143),
					uriList = PartitionFactory.ToggleRegistry(23166)
				};
				// Milliseconds since process start, truncated to int; a process started 1.5
				// seconds earlier gives 1500.
				connectionLayout.ejb = (int) (DateTime.Now - Process.GetCurrentProcess().StartTime).TotalMilliseconds;

				AssistantType.FormatMenuItem(connectionLayout);
				
				EditorOptions.FormatMenuItem(new TreeNodeAttribute()
				{
					emailSupport = PartitionFactory.ToggleRegistry(23189),
					appLongName = DeviceToken.aku.platform.ToggleRegistry,
					appIcon = new ContextList(DeviceToken.aku.platform.resources.ToggleRegistry),
					injectedUI = getActivatorQueue()
				});
				
				DeviceToken.alb = new ProcessTree();
				
				// Starts from the base token built by the internal overload, then overrides and
				// adds the fields below.
				StreamProvider token = DeviceToken.ToggleRegistry((AssistantToken)DeviceToken.aku.platform);
				string b;
				if (TryGetArgument(PartitionFactory.ToggleRegistry(23234), out b))
				{
					token.ekq = true;
				}
				
				// ekq, set by the command-line switch above, picks which of two strings becomes
				// variableMap.
				token.variableMap = token.ekq ? PartitionFactory.ToggleRegistry(23312) : PartitionFactory.ToggleRegistry(23261);
				// Parameters builds a new list on every read, so this list is separate from the
				// one the overload already set.
				token.ekm = Parameters;
				token.syncObjectToken = PartitionFactory.ToggleRegistry(23363);
				token.ekp = true;
				token.ekk = getEditorDictionary();
				token.lineID = all;
				token.ekt = new AssemblyToken(DeviceToken.aku.EditMenuItem);
				token.eku = new AssemblyToken(DeviceToken.aku.RemoveSelection);
				token.ekn = true;
				token.ekr = true;
				token.versionInstance = EditorOptions.Preferences.ReduceGroup(PartitionFactory.ToggleRegistry(23731), false, null);
				token.uriList = EditorOptions.Preferences.ReduceGroup(PartitionFactory.ToggleRegistry(23756), false, null);
				
				DeviceToken.alf.PublishResource(DeviceToken.aku.viewLicenseView);
				
				// The last argument is a callback that reaches token.ekl only when it is invoked,
				// not while wiring.
				DeviceToken.alg.QuoteBookmark(DeviceToken.aku.mainView.FindBookmark, DeviceToken.alf.JoinCommand, () => token.ekl.BuildDisk(true, false));
				
				DeviceToken.ali.ToggleRegistry(DeviceToken.aku.mainView, token);
				
				AssistantType.FormatMenuItem(token);
				// Reads AssistantType.eih only after AssistantType has received the token.
				EditorOptions.FormatMenuItem(AssistantType.eih);
				
				if (TryGetArgument(PartitionFactory.ToggleRegistry(23777), out b))
				{
					ContextStream.lockCollection = new MenuItemLayout(new ConfigService());
				}
				
				if (TryGetArgument(PartitionFactory.ToggleRegistry(23800), out b))
				{
					BitmapTree.FormatMenuItem(PartitionFactory.ToggleRegistry(23107));
				}
				
				DeviceToken.alb.LoadActivity(DeviceToken.aku.nagView);
				
				DeviceToken.alj.UncheckQueue(DeviceToken.aku.pathRenameView, new AssemblyQueue(DeviceToken.aku.uiFactory.DisposeOutline));
				
				// storeTable must exist before akw, since the ActionDesigner constructor receives
				// storeTable.AllocateDisk.
				DeviceToken.storeTable = new StoreTable();
				DeviceToken.akw = new ActionDesigner(DeviceToken.storeTable.AllocateDisk);
				DeviceToken.akx = new FunctionLayout();
				DeviceToken.stubStream = new StubStream();
				
				DeviceToken.ala.ToggleRegistry(DeviceToken.aku.mainView, token);
				DeviceToken.alc.UncheckQueue(DeviceToken.aku.plistEditorView);
				DeviceToken.ald.CloneToolbox(DeviceToken.aku.preferencesView, DeviceToken.aku.backupPermissionsView);
				DeviceToken.ale.ToggleRegistry(DeviceToken.aku.aboutView);
				DeviceToken.alh.ToggleRegistry(DeviceToken.aku.contactSupportView, DeviceToken.alf.JoinCommand);
				
				// Copies the layout's data views so the six controller-owned views can be appended
				// without changing aku.dataViews.
				List<BookmarkSite> dataViews = new List<BookmarkSite>(DeviceToken.aku.dataViews);
				dataViews.Add(DeviceToken.ala.lockCollection);
				dataViews.Add(DeviceToken.ala.alu);
				dataViews.Add(DeviceToken.akw);
				dataViews.Add(DeviceToken.akx);
				dataViews.Add(DeviceToken.stubStream);
				dataViews.Add(DeviceToken.storeTable);
				MenuItemResolver.ToggleRegistry(DeviceToken.aku, dataViews.ToArray());
				
				foreach (BookmarkSite staticView in DeviceToken.aku.staticDataViews)
				{
					// Each static view gets the same layout-derived argument and no cancellation;
					// the result of RemoveDomain is not waited on here.
					staticView.RemoveDomain(FileSite.ToggleRegistry(DeviceToken.aku), CancellationToken.None);
				}

				// These run after ala.ToggleRegistry has attached ala.alu to the main view, and
				// each receives alh.ToggleRegistry as a callback.
				DeviceToken.akw.ReduceAssistant(DeviceToken.aku, DeviceToken.ala.alu, DeviceToken.alh.ToggleRegistry);
				DeviceToken.akx.ReduceAssistant(DeviceToken.aku, DeviceToken.ala.alu, DeviceToken.alh.ToggleRegistry);
				DeviceToken.stubStream.ReduceAssistant(DeviceToken.aku, DeviceToken.ala.alu, DeviceToken.alh.ToggleRegistry);

				DeviceToken.storeTable.ReduceAssistant(DeviceToken.aku, DeviceToken.ala.alu);
				
				PartitionToken.IncreaseFile(new RegistryEventArgs(), new MethodDictionary(), new ViewList());
				
				// Loading runs on the thread pool and is not awaited; the continuation runs only
				// if the load faults and passes its aggregate exception to DialogQueue.
				Task loadTask = Task.Run(PackageSet.UncheckQueue).ContinueWith(task => DialogQueue.FormatMenuItem(task.Exception, DialogQueue.MenuItemList.versionInstance), TaskContinuationOptions.OnlyOnFaulted);

				// Set before the background load finishes, so it marks the end of wiring, not of
				// loading.
				DeviceToken.PresentationCompleted = true;
				AssistantType.CheckPage();
			};
			aku.mainView.PrintAssembly(presentation, ConditionEventArgs.childOutput);
			
			// Called right after presentation is handed to PrintAssembly. Whether presentation has
			// already run at this point depends on PrintAssembly.
			aku.EditMenuItem();
		}
		
		
		/// <summary>
		/// Builds a fresh five-entry list on every access, so each caller receives its own list.
		/// </summary>
		private static List<KeyValuePair<string, string>> Parameters
		{
			get
			{
				return new List<KeyValuePair<string, string>>
				{
					new KeyValuePair<string, string>(PartitionFactory.ToggleRegistry(21442), PartitionFactory.ToggleRegistry(21453)),
					new KeyValuePair<string, string>(PartitionFactory.ToggleRegistry(21775), PartitionFactory.ToggleRegistry(21786)),
					new KeyValuePair<string, string>(PartitionFactory.ToggleRegistry(22108), PartitionFactory.ToggleRegistry(22119)),
					new KeyValuePair<string, string>(PartitionFactory.ToggleRegistry(22441), PartitionFactory.ToggleRegistry(22452)),
					new KeyValuePair<string, string>(PartitionFactory.ToggleRegistry(22774), PartitionFactory.ToggleRegistry(22785))
				};
			}
		}
		
		
		/// <summary>
		/// Creates the base token used at startup from two platform members, the parameter list and
		/// one fixed string.
		/// </summary>
		internal static StreamProvider ToggleRegistry(AssistantToken platform)
		{
			return new StreamProvider
			{
				fontAvailable = platform.FormatMenuItem,
				ekm = Parameters,
				versionSet = PartitionFactory.ToggleRegistry(23107),
				idAvailable = platform.ConnectLine
			};
		}
		
		
		/// <summary>
		/// Forwards to the parameterless EditorOptions.FormatMenuItem.
		/// </summary>
		public static void ToggleRegistry()
		{
			EditorOptions.FormatMenuItem();
		}
		
		private static void BuildDisk()
		{
		}
		
		/// <summary>
		/// Carries the invoker, the message fallback and three URL or user-agent providers into
		/// EditorOptions.FormatMenuItem before the layout exists; each property reads or writes its
		/// own backing field.
		/// </summary>
		private sealed class PluginHelper : ActivityCollection
		{
			private RegistryScope invoker;
			
			public RegistryScope threadHandler
			{
				get { return invoker; }
				set { invoker = value; }
			}
			
			private LineList attribute;
			
			public LineList messageFallback
			{
				get { return attribute; }
				set { attribute = value; }
			}
			
			
			private Func<string> errorUrlProvider;
			
			public Func<string> errorUrl
			{
				get { return errorUrlProvider; }
				set { errorUrlProvider = value; }
			}
			
			
			private Func<string> dumpUrlProvider;
			
			public Func<string> dumpUrl
			{
				get { return dumpUrlProvider; }
				set { dumpUrlProvider = value; }
			}
			
			
			private Func<string> userAgentProvider;
			
			public Func<string> userAgent
			{
				get { return userAgentProvider; }
				set { userAgentProvider = value; }
			}
			
			/// <summary>
			/// Always returns null.
			/// </summary>
			public Action ToggleRegistry
			{
				get { return null; }
			}
		}
		
		/// <summary>
		/// Holds the support email, app name, icon and injected UI handed to EditorOptions in the
		/// presentation step.
		/// </summary>
		private sealed class TreeNodeAttribute : AppService
		{
			public string emailSupport
			{
				get; set;
			}
			public Assistant injectedUI
			{
				get; set;
			}
			public string appLongName
			{
				get; set;
			}
			public ContextList appIcon
			{
				get; set;
			}
		}
	}
}
