/*
 * Runs export jobs and turns their results into user-facing messages. UncheckEditor builds one
 * OutlineInvoker per attribute with CloseEditor and hands an OutlineAttribute for each to a
 * callback. Those callbacks call LoadActivity, which posts a ConfigManager to
 * DeviceToken.aku.threadHandler. From there the work either runs a SolutionHelper through
 * SelectFile, or goes through DisposePackage, FreeDevice and FreeBitmap. FreeBitmap exports each
 * DialogCollection in turn and reports progress through a shared BuilderHelper. SelectFile wraps
 * every operation and converts its exceptions into grouped messages. BitmapEventArgs couples an
 * optional toolbox UI to the export, using a blocking queue and per-name TaskCompletionSources.
 */
namespace merged
{
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using System.Diagnostics;
using System.Collections.Concurrent;
using norbera.presenter;
using norbera.presenter.DataViewModels;
using Mono.Data.Sqlite;
using USB;
using QueueAttribute = norbera.services.QueueAttribute;
using TemplateDictionary = norbera.services.TemplateDictionary;
using PcitureList = norbera.services.PcitureList;
using MethodStack = norbera.MethodStack;
using FileContext = Obneto.FileContext;

public static class PathSet
{
	/// <summary>
	/// Starts as an empty delegate, so it can be invoked without a null check until something
	/// reassigns it.
	/// </summary>
	public static Action urlInitialized = delegate {};

	/// <summary>
	/// Holds the handler that PartitionInfo.DeleteBitmap last attached to DeviceToken.ald.idHandle.
	/// The next DeleteBitmap call detaches it first, so through this field only the latest handler
	/// stays attached.
	/// </summary>
	private static EventHandler userDataHandle = null;

	/// <summary>
	/// Resource strings built once at type initialization. Entry 18628 also appears in the two
	/// lists that follow.
	/// </summary>
	public static readonly ReadOnlyCollection<string> childOutput = new ReadOnlyCollection<String> (new[] {
		MemoryDesigner.PublishResource(18621),
		MemoryDesigner.PublishResource(18628),
		MemoryDesigner.PublishResource(18635)});

	public static readonly ReadOnlyCollection<string> idHandle = new ReadOnlyCollection<String>(new[] {
		MemoryDesigner.PublishResource(18644),
		MemoryDesigner.PublishResource(18628),
	});

	public static readonly ReadOnlyCollection<string> managerAvailable = new ReadOnlyCollection<String> (new[] {
		MemoryDesigner.PublishResource(18651),
		MemoryDesigner.PublishResource(18628),
	});
	
	/// <summary>
	/// Passing false for useUserOverride makes this culture ignore the user's own regional
	/// overrides in the operating system.
	/// </summary>
	static CultureInfo outputEnabled = new CultureInfo (MemoryDesigner.PublishResource(18660), false);

	/// <summary>
	/// For every WindowOptions, CloseEditor yields the converters and DisposeMemory gives each one
	/// a count. When storeSet.outputEnabled is set, a converter is split into one invoker per
	/// DialogCollection, sorted by DisplayOrder. Otherwise it is used whole. The callback runs
	/// synchronously, once per resulting invoker and in that order.
	/// </summary>
	public static void UncheckEditor(CommandType commandType, Action<OutlineAttribute> callback, WindowOptions[] options, CancellationToken token) {
		// One QueueTree is shared by every partition of this call, so the PartitionInfo callbacks
		// reach the same command type and token.
		var queryState = new QueueTree {
			urlInitialized = commandType,
			userDataHandle = token
		};

		foreach(var storeSet in options) {
			var converters = CloseEditor(queryState.urlInitialized, storeSet);
			
			for (int index = 0; index < converters.Count; index++) {
				var partition = new PartitionCollection {
					childOutput = queryState,
					userDataHandle = converters [index]
				};
				// This count is kept on the partition. PartitionInfo.QuoteBookmark later compares
				// it with -4 to choose between ListEditor and LoadActivity.
				partition.urlInitialized = partition.userDataHandle.managerAvailable.DisposeMemory(partition.userDataHandle.userDataHandle, partition.childOutput.userDataHandle);

				List<OutlineInvoker> lifetime = new List<OutlineInvoker> ();
				if (storeSet.outputEnabled) {
					// Sorting a copy leaves the converter's own idHandle array in its original
					// order.
					var componentCollection = new List<DialogCollection>(partition.userDataHandle.idHandle);

					// List.Sort is not stable, so dialogs that share a DisplayOrder may come out
					// in either order.
					componentCollection.Sort ((x, y) => {
						var xOrder = PathSet.OpenPlugin (x).DisplayOrder;
						var yOrder = PathSet.OpenPlugin (y).DisplayOrder;

						return xOrder.CompareTo (yOrder);
					});

					foreach (var assistantInvoker in componentCollection) {
						// Each split entry is a fresh invoker from UncheckEditor(). Its dialog
						// array is then narrowed to the single DialogCollection.
						var action = partition.userDataHandle.UncheckEditor ();
						action.idHandle = new DialogCollection[]{ assistantInvoker };
						lifetime.Add (action);
					}
				} else {
					lifetime.Add (partition.userDataHandle);
				}

				foreach (var dialogSite in lifetime) {
					var info = new PartitionInfo {
						childOutput = partition,
						urlInitialized = dialogSite
					};
					// extractOutputType reads idHandle[0], so every invoker reaching this point
					// needs at least one DialogCollection. descriptor carries the attribute and
					// exCount carries the DisposeMemory count.
					info.userDataHandle = new OutlineAttribute {
						descriptor = info.childOutput.userDataHandle.userDataHandle,
						exCount = info.childOutput.urlInitialized,
						managerAvailable = new PcitureList (info.QuoteBookmark),
						extractOutputType = info.urlInitialized.idHandle [0].TestConnection
					};
					// The DeleteBitmap action is offered only when the invoker has at least one
					// SolutionHelper. Otherwise the field is explicitly null, so consumers can
					// test for it.
					if (info.urlInitialized.childOutput.Length != 0) {
						info.userDataHandle.outputEnabled = new Action<string, IconHelper> (info.DeleteBitmap);
					} else {
						info.userDataHandle.outputEnabled = null;
					}
					callback.Invoke (info.userDataHandle);
				}
			}
		}
	}

	/// <summary>
	/// Copies every argument into a ConfigManager and hands its UncheckQueue to
	/// threadHandler.DisposeOutline instead of running it inline. All later work, including any
	/// prompts, runs wherever that handler executes it.
	/// </summary>
	public static void LoadActivity(OutlineInvoker connectionPath ,string code,
		bool selectSource ,CancellationToken token,
        IconHelper iconHelper = null,
		OutlineAttribute attribute = null,
		ToolboxTable toolbox = null)
	{
		var config = new ConfigManager {
			urlInitialized = connectionPath,
			userDataHandle = selectSource,
			childOutput = iconHelper,
			idHandle = attribute,
			managerAvailable = token,
			outputEnabled = code,
			rootAddress = toolbox
		};
		DeviceToken.aku.threadHandler.DisposeOutline (new ContextEventArgs (config.UncheckQueue));
	}

	/// <summary>
	/// Chooses the progress sink. It is iconHelper.LoadMenuItem when a helper is given, otherwise
	/// the main view's SaveNetwork. ConfigManager calls it with (true, name) while working and
	/// (false, null) when done.
	/// </summary>
	static Action<bool, string> UncheckQueue(IconHelper iconHelper)
	{
		if (iconHelper == null) {
			return new Action<bool, string> (DeviceToken.aku.mainView.SaveNetwork);
		}
		return new Action<bool, string> (iconHelper.LoadMenuItem);
	}

	/// <summary>
	/// Prefixes a non-null device path with a separator resource. A null path gives an empty
	/// string, so a label becomes the system name alone.
	/// </summary>
	static Func<string,string> pathQuery = x => x != null ? MemoryDesigner.PublishResource(16629) + x : "";

	/// <summary>
	/// Builds the items for one dialog. It walks every port type of the command and appends
	/// BatchBuildStream output only for types the dialog accepts through OpenContext. If none are
	/// accepted, the result is an empty sequence.
	/// </summary>
	static IEnumerable<DataViewModel> UpdateMethod(CommandType userDataHandle, DialogCollection a)
	{
		var result = Enumerable.Empty<DataViewModel> ();
		foreach(var portType in userDataHandle.ReduceEmulator ())
		{
			if (a.OpenContext (portType)) {
				result = result.Concat (userDataHandle.BatchBuildStream (portType, CancellationToken.None));
			}
		}

		return result;
	}

	/// <summary>
	/// Builds one label from distinct system names and distinct device paths. For example, systems
	/// A and B on device D give A, then resource 11898, then B, then pathQuery(D). Three systems
	/// put resource 8031 between the first ones. In the last branch every entry is listed,
	/// duplicates included. The input needs at least one element, because Last throws on an empty
	/// sequence.
	/// </summary>
	static string TestBuilder(IEnumerable<DialogCollection> componentAttribute)
	{
		var displayFactory = new DatabaseQueue {
			urlInitialized = pathQuery
		};
		var systemNames = componentAttribute.Select(x => ImageSite.PublishResource(x.DisableComponent)).Distinct();
		var deviceQueue = componentAttribute.Select(x => x.TestConnection).Distinct();

		var systemsCount = systemNames.Count();
		var devicesCount = deviceQueue.Count();

		if (systemsCount == 1 && devicesCount == 1) {
			// Single value
			return systemNames.First() + displayFactory.urlInitialized(deviceQueue.First());
		} else if (systemsCount > 1 && devicesCount == 1) {
			// Single device, multiple systems
			return String.Join (MemoryDesigner.PublishResource(8031), systemNames.Take (systemsCount - 1)) +
			MemoryDesigner.PublishResource(11898) + systemNames.Last () + displayFactory.urlInitialized (deviceQueue.First());
		} else if (systemsCount == 1 && devicesCount > 1) {
			// Single system, multiple device
			return systemNames.First() + MemoryDesigner.PublishResource(16629) + String.Join (MemoryDesigner.PublishResource(8031), deviceQueue.Take (devicesCount - 1)) +
			MemoryDesigner.PublishResource(11898) + deviceQueue.Last ();
		} else {
			// Multiple value
			var allValues = componentAttribute.Select (displayFactory.PublishResource);
			// Take(Count() - 1) joins all but the final entry, and the final entry is added after
			// resource 11898.
			return String.Join (MemoryDesigner.PublishResource(8031), allValues.Take (componentAttribute.Count () - 1)) +
                MemoryDesigner.PublishResource(11898) + allValues.Last ();
		}
	}

	/// <summary>
	/// The main view's PublishEmulator flag stays false for as long as FreeDevice runs. The finally
	/// block restores it even when FreeDevice throws or returns early.
	/// </summary>
	static void DisposePackage(OutlineInvoker packageContext,string packageName, bool undoInitKind , BitmapEventArgs undoEvent)
	{
		DeviceToken.aku.mainView.PublishEmulator = false;

		try {
			FreeDevice(packageContext, packageName, undoInitKind, undoEvent);
		}
		finally {
			DeviceToken.aku.mainView.PublishEmulator = true;
		}
	}

	/// <summary>
	/// Maps an attribute to a preferred device path on DeviceToken.ald. Membership in
	/// XmlFileInfo.managerAvailable is checked first. Null means no preference, and FreeDevice then
	/// skips its path filter.
	/// </summary>
	static string NavigateDisk(norbera.presenter.DVMTagAttribute type)
	{
		if (XmlFileInfo.managerAvailable.Contains(type)) {
			return DeviceToken.ald.DisposeFile;
		}

		if (type == ActionLoader.JoinCommand (typeof(Location))) {
			return DeviceToken.ald.DeployProcess;
		}

		if (type == ActionLoader.JoinCommand (typeof(Appointment))) {
			return DeviceToken.ald.RebuildBuilder;
		}

		return null;
	}

	/// <summary>
	/// When there are several DialogCollections and any lacks Combine, the list is narrowed first
	/// by NavigateDisk's path and then by asking the user. A cancelled choice ends the call without
	/// exporting. With a toolbox, each dialog's names are fed to it and FreeBitmap runs later
	/// through the toolbox's finish pane. Without one, FreeBitmap runs directly.
	/// </summary>
	static void FreeDevice(OutlineInvoker packageContext, string packageName,bool initialPaneState , BitmapEventArgs dockingEvent)
	{
		var plugin = new PluginStream {
			urlInitialized = dockingEvent,
			userDataHandle = packageContext,
			idHandle = packageName,
			managerAvailable = initialPaneState
		};
		// CloseConfig ignores its argument and returns the same four labels every time.
		plugin.childOutput = CloseConfig (plugin.userDataHandle.managerAvailable.attributes);
		plugin.outputEnabled = new List<DialogCollection> (plugin.userDataHandle.idHandle);

		if (plugin.outputEnabled.Count > 1) {
			// Got multiple export types
			// Check if its 'per individual system'
			var isAllSystem = true;
			foreach (var type in plugin.outputEnabled)
			{
				// isAllSystem stays true only when every export type has Combine set. A single
				// false is enough to force narrowing.
				if (OpenPlugin (type).Combine == false) {
					isAllSystem = false;
				}
			}

			if (!isAllSystem) {
				var testBuilder = new StoreProvider {
					urlInitialized = NavigateDisk (plugin.userDataHandle.userDataHandle)
				};
				if (testBuilder.urlInitialized != null) {
					// allow others
					var otherOptions = plugin.outputEnabled.Where (testBuilder.PublishResource).ToList ();
					// The path filter is used only when exactly one dialog matches. Zero or
					// several matches leave the list as it was.
					if (otherOptions.Count == 1) {
						plugin.outputEnabled = otherOptions;
					}
				}

				// Still no sub options , show options
				if(plugin.outputEnabled.Count > 1) {
					var selectedOption = UpdateFunction<DialogCollection>(plugin.outputEnabled.ToArray (),
						MemoryDesigner.PublishResource(16638) + plugin.childOutput.urlInitialized + MemoryDesigner.PublishResource(16701));
					// A null choice means the user cancelled the picker, so nothing is exported.
					if (selectedOption != null) {
						plugin.outputEnabled = new List<DialogCollection>{selectedOption};
					} else {
						return;
					}
				}
			}
		}

		// This is the BitmapEventArgs toolbox. It is non-null only when a ToolboxTable was
		// supplied.
		if (plugin.urlInitialized.urlInitialized != null) {
			foreach(var constructorCollection in plugin.outputEnabled)
			{
				var openEditorStore = new MenuStack {
					userDataHandle = plugin,
					urlInitialized = constructorCollection
				};

				openEditorStore.urlInitialized.options = openEditorStore.userDataHandle.userDataHandle.urlInitialized;
				openEditorStore.urlInitialized.extractDirectory = "";

				string msg;
				// SelectFile rethrows OperationCanceledException, so a cancelled MenuStack run
				// leaves FreeDevice at this point.
				var result = PathSet.SelectFile(new ContextEventArgs(openEditorStore.DisposeOutline),
					openEditorStore.urlInitialized.DisableComponent, openEditorStore.urlInitialized.TestConnection,
					openEditorStore.userDataHandle.childOutput.urlInitialized.ToLower (), out msg);
			}
			// A pane carrying managerAvailable closes the toolbox's name queue. BitmapEventArgs
			// then blocks on the toolbox's decision and calls plugin.UncheckEditor, and so
			// FreeBitmap, only if the user confirmed.
			plugin.urlInitialized.childOutput(new DockingPaneSet {
				managerAvailable = plugin.UncheckEditor
			});
			return;
		}

		FreeBitmap (plugin.childOutput, plugin.userDataHandle, plugin.idHandle, plugin.managerAvailable, plugin.urlInitialized, plugin.outputEnabled);
	}

	/// <summary>
	/// Runs the actual export of every DialogCollection in componentQueue and reports progress into
	/// the StoreSet from the main view. The finally block always publishes a final status and the
	/// collected result lines. It is guarded by the same lock the progress handler uses.
	/// </summary>
	static void FreeBitmap(AssistantProvider emulatorType,OutlineInvoker packageContext,string packageName,
		bool initialPaneState , BitmapEventArgs dockingEvent, IList<DialogCollection> componentQueue)
	{
		var componentSet = new BuilderHelper {
			urlInitialized = packageContext,
			managerAvailable = componentQueue,
			parentReason = dockingEvent,
			outputEnabled = new Object(),
			rootAddress = false
		};

		// dockOption becomes entry 0 of the StoreSet's option list, ahead of every dialog's extra
		// options.
		var dockOption = emulatorType.urlInitialized + MemoryDesigner.PublishResource(16730);

		// Extract any additional options
		componentSet.idHandle = componentSet.managerAvailable.Select (componentSet.TestBuilder).ToList ();

		// -1 marks "not exporting yet". While it is negative, ResourceStream reports option index
		// 0.
		componentSet.childOutput = -1;
		// This source is cancelled by BuilderHelper.NavigateDisk. That happens when the StoreSet
		// raises the rootAddress event subscribed further down.
		componentSet.userDataLength = new CancellationTokenSource ();

		componentSet.userDataHandle = DeviceToken.aku.mainView.SelectDisk();
		// userQueue gets one entry per exported dialog: -1 for failure, otherwise the dialog's
		// SelectMemory. registerFont gathers the result lines shown at the end.
		var userQueue = new List<int> ();
		var registerFont = new List<string> ();
		try {
			var componentWrapper = new ResourceStream ();
			componentWrapper.userDataHandle = componentSet;

			componentWrapper.userDataHandle.userDataHandle.CloseConfig = true;

			componentWrapper.urlInitialized = MemoryDesigner.PublishResource(16741);

			componentWrapper.userDataHandle.userDataHandle.CloseEditor = emulatorType.userDataHandle + MemoryDesigner.PublishResource(2564) + 
				TestBuilder (componentWrapper.userDataHandle.managerAvailable);
			// Example: with two dialogs of 2 and 3 extra options, the array is [dock, a1, a2, b1,
			// b2, b3]. The first option of the second dialog therefore sits at 2 + 0 + 1 = 3,
			// which is the index ResourceStream computes.
			componentWrapper.userDataHandle.userDataHandle.AttachClient = new[] {
				dockOption
			}.Concat (componentWrapper.userDataHandle.idHandle.SelectMany (x => x)).ToArray ();
			var action = new ContextType (componentWrapper.DisposeOutline);
			// At this first report childOutput is still -1, so the option index is 0.
			// userDataHandle true also skips the fraction update, so no division by the dialog
			// count happens.
			action (null, new SelectionList{
				userDataHandle = true,
				managerAvailable = null,
				urlInitialized = 0f,
				childOutput = 0,
				idHandle = MemoryDesigner.PublishResource(16854)
			});

			string exportDirectory;

			// With a toolbox, output goes to a fresh GUID-named folder under
			// EditorOptions.CheckPage(), so runs never share a folder.
			if (componentWrapper.userDataHandle.parentReason.urlInitialized !=null){
				var rootPath = EditorOptions.CheckPage();
				var rootDirectory = Guid.NewGuid();

				exportDirectory = Path.Combine(rootPath, rootDirectory.ToString());
			}
			else
			{
				// Without a toolbox, every pane that deviceMethod forwards is approved at once by
				// calling its idHandle with true.
				componentWrapper.userDataHandle.parentReason.childOutput = pane => pane.idHandle (true);

				if (!AssemblyConverter.ReduceEmulator(out exportDirectory, DatabaseConverter.IncreaseFile(componentWrapper.userDataHandle.urlInitialized.urlInitialized, EmulatorTree.managerAvailable))) {
					// If no directory was obtained, the store is closed and the method returns.
					// The finally block still runs.
					componentWrapper.userDataHandle.userDataHandle.OpenPlugin();
					return;
				}
			}

			// Check total options
			var totalOverType = DatabaseConverter.IncreaseFile(componentWrapper.userDataHandle.urlInitialized.urlInitialized, EmulatorTree.outputEnabled) ? 
				AttachClient(componentWrapper.userDataHandle.urlInitialized.managerAvailable,
				componentWrapper.userDataHandle.urlInitialized.userDataHandle) :
				CloneToolbox(componentWrapper.userDataHandle.urlInitialized.managerAvailable,
				componentWrapper.userDataHandle.urlInitialized.userDataHandle);
			var singularType = componentWrapper.userDataHandle.urlInitialized.userDataHandle.Named;
			var pluralType = componentWrapper.userDataHandle.urlInitialized.userDataHandle.NamedPlural;

			// Nothing to export. The finally block still runs after this return and, because
			// userQueue is empty, sets the status, JoinWindow and SelectFile again.
			if (totalOverType == 0) {
				// quit, finished with resource.
				componentWrapper.userDataHandle.userDataHandle.CloseEditor = MemoryDesigner.PublishResource(16883) + emulatorType.urlInitialized.ToLower ();

				// Show popup
				componentWrapper.userDataHandle.userDataHandle.UncheckSelection(MemoryDesigner.PublishResource(16906) + pluralType + MemoryDesigner.PublishResource(16935) + 
					emulatorType.urlInitialized.ToLower () + MemoryDesigner.PublishResource(16944) + componentWrapper.userDataHandle.urlInitialized.managerAvailable.sourceName , "");

				componentWrapper.userDataHandle.userDataHandle.JoinWindow = QueueAttribute.userDataHandle;
				componentWrapper.userDataHandle.userDataHandle.SelectFile = true;
				return;
			}

			// The MethodStack lookup falls back to a fixed resource key when the command type
			// yields nothing.
			var portForwardStream = MethodStack.UncheckEditor(componentWrapper.userDataHandle.urlInitialized.userDataHandle);
			if (portForwardStream == null) {
				// Default to initial destination
				portForwardStream = MethodStack.UncheckEditor (MemoryDesigner.PublishResource(16374));
			}

			// The package name is passed with spaces turned into hyphens and lowercased, so "My
			// Package" becomes "my-package". A false result stops the export.
			var exportReason = DeviceToken.alb.TestBuilder(
				FileContext.DisposeOutline(
				singularType, pluralType,
					componentWrapper.userDataHandle.urlInitialized.managerAvailable.attributes,
					totalOverType,
					portForwardStream),
				packageName.Replace(' ', '-').ToLower(),
				true);

			if (!exportReason || componentWrapper.userDataHandle.managerAvailable.Count == 0) {
				// quit, finished with resource.
				componentWrapper.userDataHandle.userDataHandle.OpenPlugin ();

				return;
			}

			// Only when every dialog supports UnregisterOutline do they all share the cancellation
			// token. In that case the store also offers docking, and its rootAddress event
			// triggers a cancel.
			if (componentWrapper.userDataHandle.managerAvailable.All (x => x.UnregisterOutline)) {
				foreach(var content in componentWrapper.userDataHandle.managerAvailable) {
					content.ExitStore = componentWrapper.userDataHandle.userDataLength.Token;
				}

				// Allow dock
				componentWrapper.userDataHandle.userDataHandle.SearchToolbar = true;
				
				componentWrapper.userDataHandle.userDataHandle.rootAddress += new Action (componentWrapper.userDataHandle.DisposePackage);
			}

			// Second status message, still before the loop, so the option index remains 0.
			action (null, new SelectionList {
				userDataHandle = true,
				managerAvailable = null,
				urlInitialized = 0f,
				childOutput = 0,
				idHandle = emulatorType.userDataHandle + MemoryDesigner.PublishResource(16967)
			});

			componentWrapper.userDataHandle.childOutput = 0;
			var sourceQueue = new List<string> ();

			Action<SolutionTree> deviceMethod = componentWrapper.userDataHandle.FreeDevice;

			// childOutput is the index of the dialog being exported. ResourceStream reads it to
			// compute overall progress, so the loop advances it rather than using a local.
			componentWrapper.userDataHandle.childOutput = 0;
			// Uses the same index that ResourceStream reads.
			while (componentWrapper.userDataHandle.childOutput < componentWrapper.userDataHandle.managerAvailable.Count) {
				var openEvent = new DriveLoader ();
				openEvent.childOutput = componentWrapper;

				openEvent.urlInitialized = openEvent.childOutput.userDataHandle.managerAvailable [openEvent.childOutput.userDataHandle.childOutput];
				openEvent.urlInitialized.options = openEvent.childOutput.userDataHandle.urlInitialized.urlInitialized;

				// When initialPaneState is set, the EmulatorTree.outputEnabled bit is cleared. The
				// XOR runs only after IncreaseFile confirms the bit, so it can never switch the
				// bit on.
				if (initialPaneState) {
					// Attempt to remove 'per system'
					if (DatabaseConverter.IncreaseFile (openEvent.urlInitialized.options, EmulatorTree.outputEnabled)) {
						openEvent.urlInitialized.options = openEvent.urlInitialized.options ^ EmulatorTree.outputEnabled;
					}
				}

				// The progress and pane handlers stay attached only while this dialog runs and are
				// removed right after SelectFile returns.
				openEvent.urlInitialized.rootWrapper += action;
				openEvent.urlInitialized.messageEnabled += deviceMethod;

				// Each dialog starts in the directory the previous one ended in, because
				// extractDirectory is read back into exportDirectory after the export.
				openEvent.urlInitialized.extractDirectory = exportDirectory;
				openEvent.urlInitialized.extractSourceDirectory = openEvent.childOutput.userDataHandle.urlInitialized.outputEnabled;

				// QuoteBookmark supplies the items that DeleteBitmap hands to IncreaseRegistry.
				openEvent.userDataHandle = openEvent.QuoteBookmark;

				// Actually export

				string errors;
				// A failure returns false and fills errors. A cancellation propagates out of the
				// loop straight into the finally block.
				var result = SelectFile (new ContextEventArgs (openEvent.DeleteBitmap),
					openEvent.urlInitialized.DisableComponent, openEvent.urlInitialized.TestConnection, emulatorType.urlInitialized.ToLower (), out errors);

				openEvent.urlInitialized.rootWrapper -= action;
				openEvent.urlInitialized.messageEnabled -= deviceMethod;

				// Build result
				userQueue.Add (!result ? -1 : openEvent.urlInitialized.SelectMemory);

				var resultFormat = !result ? 
					MemoryDesigner.PublishResource(16978) + errors.Replace(MemoryDesigner.PublishResource(17015) , MemoryDesigner.PublishResource(17018)).Replace(MemoryDesigner.PublishResource(17023) , MemoryDesigner.PublishResource(17026)) : 
					MemoryDesigner.PublishResource(17031);

				// Shows extracted and selected counts joined by resource 17066 only when they
				// differ and totalAvailableCount is non-negative. Otherwise it shows just the
				// extracted count.
				var extractedText = openEvent.urlInitialized.normalExtractedCount != openEvent.urlInitialized.normalTotalSelectedCount &&
					openEvent.urlInitialized.totalAvailableCount >= 0 ?
					openEvent.urlInitialized.normalExtractedCount + MemoryDesigner.PublishResource(17066) + openEvent.urlInitialized.normalTotalSelectedCount : 
					openEvent.urlInitialized.normalExtractedCount.ToString ();

				// Format arguments: 0 is the count text, 1 the system, 2 the optional device
				// suffix, 3 the optional deleted-count note, and 4 and 5 the lowercased labels.
				registerFont.Add (String.Format (resultFormat,
					extractedText,
					openEvent.urlInitialized.DisableComponent,
					openEvent.urlInitialized.TestConnection == null ? "" : MemoryDesigner.PublishResource(16629) + openEvent.urlInitialized.TestConnection,
					openEvent.urlInitialized.deletedExtractedCount > 0 ?  MemoryDesigner.PublishResource(2564) + openEvent.urlInitialized.DisableComponent + MemoryDesigner.PublishResource(17075) + 
					openEvent.urlInitialized.deletedExtractedCount + MemoryDesigner.PublishResource(17082) : "",
					emulatorType.childOutput.ToLower (),
					emulatorType.userDataHandle.ToLower ()));

				if (!String.IsNullOrEmpty (openEvent.urlInitialized.FinalExtractionMessage)) {
					registerFont.Add (openEvent.urlInitialized.FinalExtractionMessage);
				}

				JoinSelection (result, openEvent.urlInitialized, packageName, emulatorType);

				exportDirectory = openEvent.urlInitialized.extractDirectory;

				// sourceQueue keeps each distinct directory once, in the order it was first seen.
				if (!sourceQueue.Contains (openEvent.urlInitialized.extractDirectory)) {
					sourceQueue.Add (openEvent.urlInitialized.extractDirectory);
				}

				componentWrapper.userDataHandle.childOutput++;
			}

			// Only runs without a toolbox. With one, output went to the GUID folder and is not
			// opened here.
			if (componentWrapper.userDataHandle.parentReason.urlInitialized == null) {
				for (int i = 0; i < sourceQueue.Count; i++) {
					if (userQueue [i] != -1) {
						string path= sourceQueue [i];
						try {
							if (Directory.Exists (path)) {
								// launch finder
								var activationInvoker = Process.Start (path);
							}
						} catch {
						}
					}
				}
			}

		} finally {
			// Clean up
			string writingCode;
			QueueAttribute resultKind;

			// The cancelled case wins over any results. Its lines are dropped, so only the status
			// shows, and progress is set to 100.
			if (componentSet.userDataLength.IsCancellationRequested) {
				// Cancelled
				writingCode = MemoryDesigner.PublishResource(17099);
				resultKind = QueueAttribute.userDataHandle;
				registerFont = new List<string> ();
				componentSet.userDataHandle.JoinSelection = 100f;

			} else if (userQueue.TrueForAll (x => x == 1)) {
				writingCode = MemoryDesigner.PublishResource(17118);
				resultKind = QueueAttribute.idHandle;
			} else if (userQueue.TrueForAll (x => x == -1)) {
				writingCode = MemoryDesigner.PublishResource(17139);
				resultKind = QueueAttribute.outputEnabled;
			} else {
				// Mixed result
				writingCode = MemoryDesigner.PublishResource(17152);
				resultKind = QueueAttribute.managerAvailable;
			}
			
			// Make sure everything finished before updating GUI
			lock(componentSet.outputEnabled) {
				componentSet.rootAddress = true;

				componentSet.userDataHandle.SearchToolbar = false;

				componentSet.userDataHandle.CloseEditor = emulatorType.idHandle + MemoryDesigner.PublishResource(2564) + writingCode;
				componentSet.userDataHandle.UncheckSelection(String.Join(MemoryDesigner.PublishResource(17203) , registerFont.ToArray()) , "");
				componentSet.userDataHandle.JoinWindow = resultKind;

				componentSet.userDataHandle.SelectFile = true;
			}
		}
	}

	/// <summary>
	/// Counts items for every key. AddDomain is subscribed to the command's propStoreDisposed event
	/// and called once with a null key to fill all entries. The method then blocks until AddDomain
	/// finds no -2 left and sums the counts, so counts of 3 and 4 give 7. If the first call already
	/// completes, the AutoResetEvent is set before WaitOne, which then returns at once.
	/// </summary>
	static int AttachClient(CommandType userDataHandle,params DVMTagAttribute[] variables) {
		var portFlag = new TextFileStack {
			userDataHandle = userDataHandle,
			childOutput = variables,
			urlInitialized = new Dictionary<DVMTagAttribute, int> (),
			managerAvailable = new AutoResetEvent (false),
			idHandle = null
		};
		portFlag.idHandle = new SolutionQueue(portFlag.AddDomain);

		portFlag.userDataHandle.propStoreDisposed += portFlag.idHandle;

		// Send a request to check
		portFlag.idHandle (false, null);

		// block until finished
		portFlag.managerAvailable.WaitOne ();

		// result
		return portFlag.urlInitialized.Aggregate (0, (result, x) => result + x.Value);
	}

	/// <summary>
	/// Adds up selected items across all keys, skipping DirectoryVM entries. Three selected files
	/// plus one selected directory give 3.
	/// </summary>
	static int CloneToolbox(CommandType userDataHandle,params DVMTagAttribute[] variables) {
		var result = 0;

		foreach (var key in variables) {
			var attributesList = new List<DataViewModel> (userDataHandle.BatchBuildStream (key, CancellationToken.None));
			for (int i = 0; i < attributesList.Count; i++) {
				// Don't count the sub dirs
				if (!(attributesList [i] is DirectoryVM)) {
					if (attributesList [i].selected) {
						result++;
					}
				}
			}
		}

		return result;
	}

	/// <summary>
	/// Shows one entry per item, titled by EditOutline and all with the same icon. It returns the
	/// chosen item, or null (default of a class type) when the view returns a negative index.
	/// </summary>
	static T UpdateFunction<T>(T[] componentCollection, string tipName) where T : class, TemplateDictionary
	{
		// Show 'Pick'
		var titles = new List<string>();
		var icons = new List<BitmapEditor.DockingPaneInvoker>();

		foreach(var device in componentCollection)
		{
			titles.Add(device.EditOutline);
			icons.Add(BitmapEditor.DockingPaneInvoker.urlInitialized);
		}

		var outlineStream = EditorOptions.ShowMessageView;

		var chosenQueue = outlineStream.Invoke(new ActivityQueue("", tipName, default(QueueAttribute?), titles.ToArray(), icons.ToArray()));
		if (chosenQueue < 0) {
			// Action cancelled
			return default(T);
		}

		return componentCollection [chosenQueue];
	}

	/// <summary>
	/// Logs one dialog's outcome under the lowercased label, with the package name appended when
	/// present. Failure, or SelectMemory -1, logs resource 17249. A value of 1 logs 17118, and any
	/// other value logs 17208.
	/// </summary>
	static void JoinSelection(bool initialPaneState , DialogCollection userDataHandle,string packageName , AssistantProvider emulatorEvent) {
		var registryCode = userDataHandle.DisableComponent + 
			(userDataHandle.TestConnection == null ? "" : MemoryDesigner.PublishResource(16629) + userDataHandle.TestConnection);

		var result = !initialPaneState ? MemoryDesigner.PublishResource(17249) : 
			userDataHandle.SelectMemory == 1 ? MemoryDesigner.PublishResource(17118) :
			userDataHandle.SelectMemory == -1 ? MemoryDesigner.PublishResource(17249) :
			MemoryDesigner.PublishResource(17208);

		EditorOptions.Tracker.ConnectLine(emulatorEvent.urlInitialized.ToLower () +
			(packageName == null ? "" : MemoryDesigner.PublishResource(17274) + packageName), registryCode, result, -1);
	}

	/// <summary>
	/// The argument is unused. urlInitialized is the name used lowercased in messages,
	/// userDataHandle prefixes status lines, and idHandle prefixes the final status.
	/// </summary>
	public static AssistantProvider CloseConfig(DirectoryFactory availableCode)
	{
		return new AssistantProvider {
			urlInitialized = MemoryDesigner.PublishResource(17287),
			userDataHandle = MemoryDesigner.PublishResource(17302),
			childOutput = MemoryDesigner.PublishResource(17323),
			idHandle = MemoryDesigner.PublishResource(17342)
		};
	}
	
	/// <summary>
	/// Runs operation and returns true with a null message on success. A direct
	/// OperationCanceledException is rethrown with its stack intact. Other exceptions are split
	/// into groups by DialogQueue.fha. Each group yields one message, chosen by the first type it
	/// contains in the order checked below. Identical messages are then merged with their count and
	/// false is returned.
	/// </summary>
	public static bool SelectFile(ContextEventArgs operation, string device,
		string path, string packageName, out string userMessage)
	{
		var calculationDevice = new DeviceTree {
			urlInitialized = device,
			userDataHandle = packageName
		};
		Exception ex = null;
		try {
			operation ();
			userMessage = null;
			return true;
		} catch (System.OperationCanceledException){
			throw;
		}
		catch (Exception e) {
			ex = e;
		}

		// Unpack any embedded exceptions
		var rethrow = false;
		var messages = new List<string>();

		// A cancellation found nested in any group is rethrown on its own. That aborts the whole
		// walk, and throw inner restarts the stack trace at this point.
		foreach (var current in DialogQueue.fha(ex)){
			var inner = current.FirstOrDefault (x => x is OperationCanceledException);
			if (inner != null) {
				throw inner;
			}

			inner = current.FirstOrDefault (x => x is ReferenceCollection);
			if (inner != null) {
				DialogQueue.FormatMenuItem (inner , DialogQueue.MenuItemList.versionInstance);
                messages.Add(MemoryDesigner.PublishResource(17363) + calculationDevice.urlInitialized + MemoryDesigner.PublishResource(17478));
				continue;
			}

			inner = current.FirstOrDefault (x => x is SqliteException);
			if (inner != null) {
				DialogQueue.FormatMenuItem (inner , DialogQueue.MenuItemList.versionInstance);
                messages.Add(MemoryDesigner.PublishResource(17363) + calculationDevice.urlInitialized + MemoryDesigner.PublishResource(17478));
				continue;
			}

			inner = current.FirstOrDefault (x => x is PathTable);
			if (inner != null) {
                messages.Add(string.Format(MemoryDesigner.PublishResource(17529),
			                              inner.Message, calculationDevice.userDataHandle, calculationDevice.urlInitialized,
                    path == null ? "" : MemoryDesigner.PublishResource(16935) + path));
				continue;
			}

			// Checked before IOException, because FileNotFoundException derives from it and would
			// otherwise get the generic IO message.
			inner = current.FirstOrDefault(x => x is FileNotFoundException);
			if (inner != null) {
                messages.Add(MemoryDesigner.PublishResource(17618));
				continue;
			}

			inner = current.FirstOrDefault(x => x is IOException);
			if (inner != null) {
                messages.Add(string.Format(MemoryDesigner.PublishResource(17872), inner.Message));
				continue;
			}
			
			// Uses the same template as IOException, so both show the exception message the same
			// way.
			inner = current.FirstOrDefault(x => x is UnauthorizedAccessException);
			if (inner != null) {
				messages.Add(string.Format (MemoryDesigner.PublishResource(17872) , inner.Message));
				continue;
			}
			
			inner = current.FirstOrDefault(x => x is TaskCanceledException);
			if (inner != null) {
				messages.Add(string.Format (MemoryDesigner.PublishResource(17959) , inner.Message));
				continue;
			}
			
			inner = current.FirstOrDefault(x => x is BadImageFormatException);
			if (inner != null) {
                messages.Add(MemoryDesigner.PublishResource(18026));
				continue;
			}

            inner = current.FirstOrDefault(x => x is ServerStack);
			if (inner != null) {
                var connectionReset = inner as ServerStack;

				// Runs the action registered for the connection, if CommandQueue.CloseEditor
				// returns one.
				CommandQueue.CloseEditor (connectionReset.urlInitialized.urlInitialized)?.Invoke ();
				messages.Add (connectionReset.urlInitialized.userDataHandle + MemoryDesigner.PublishResource(2567) + connectionReset.urlInitialized.childOutput);
				continue;
			}

			inner = current.FirstOrDefault(x => x is System.Security.Cryptography.CryptographicException);
			if (inner != null) {
				messages.Add(MemoryDesigner.PublishResource(18300));
				continue;
			}
			
			inner = current.FirstOrDefault(x => x is AFCException);
			if (inner != null) {
				messages.Add(inner.Message);
				continue;
			}

			// Reached only when no known type matched. Each exception other than wrappers adds a
			// type-and-message line, marks the original for rethrow-style reporting, and sends a
			// report.
			foreach(var current2 in current.Where(x => !(x is AggregateException) && !(x is System.Reflection.TargetInvocationException))) {
				var report = new BitmapFactory {
					userDataHandle = calculationDevice,
					urlInitialized = current2
				};
				messages.Add(string.Format(MemoryDesigner.PublishResource(18546), report.urlInitialized.GetType().Name, report.urlInitialized.Message));
                rethrow = true;
				BitmapTree.drz.FormatMenuItem(new System.Action<ComponentCollection>(report.DisposeOutline));
			}
		}

		if (rethrow) {
			DialogQueue.FormatMenuItem (ex, DialogQueue.MenuItemList.uriList);
		}

        // Return error
        var displayMessages = messages.GroupBy(x => x).Select(x => String.Format(MemoryDesigner.PublishResource(18851), x.Key , x.Count()));
        userMessage = String.Join(Environment.NewLine , displayMessages);
		return false;
	}

	/// <summary>
	/// Compares exact runtime types, so a subclass of type does not count as a match.
	/// </summary>
	static bool SearchToolbar(DialogCollection[] collection, System.Type type)
	{
		foreach(var converter in collection) {
			if (converter.GetType () == type) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Builds one invoker per distinct attribute. The attributes from codeType.rootAddress come
	/// first, in order. Then, only when codeType.managerAvailable is set, come the command's
	/// attributes for which CheckConnection returns false. Each invoker gets the SolutionHelpers
	/// and DialogCollections that accept its attribute. These are cut to the top precedence unless
	/// the options keep all, and lower-precedence AlwaysOverride entries are dropped.
	/// </summary>
	public static List<OutlineInvoker> CloseEditor(CommandType type, WindowOptions codeType) 
	{
		var store = new PaneSite {
			childOutput = codeType,
			userDataHandle = new List<OutlineInvoker> (),
			urlInitialized = new List<DVMTagAttribute> ()
		};

		// PaneSite.QuoteBookmark ignores repeats, so an attribute that appears in both sources
		// yields one invoker.
		Action<DVMTagAttribute> dockingSet = store.QuoteBookmark;

		var attributeInstance = new List<DVMTagAttribute> (type.ReduceEmulator());

		for (int i = 0; i < store.childOutput.rootAddress.Count; i++) {
			dockingSet (store.childOutput.rootAddress [i]);
		}

		foreach (var typeInfo in attributeInstance) {
			var context = new AssistantEditor {
				urlInitialized = typeInfo
			};
			if (!AssemblyConverter.CheckConnection(store.childOutput.userDataLength, context.PublishResource )) {
				if (store.childOutput.managerAvailable) {
					dockingSet (context.urlInitialized);
				}
			}
		}

		foreach (var converter in store.userDataHandle) {
			var solutions = JoinWindow<SolutionHelper> (XmlFileInfo.idHandle, converter.userDataHandle);
			var dialogs = JoinWindow<DialogCollection> (XmlFileInfo.childOutput, converter.userDataHandle);

			if (!store.childOutput.idHandle) {
				solutions = ReplacePartition<SolutionHelper> (solutions);
			}
			if (!store.childOutput.childOutput) {
				dialogs = ReplacePartition<DialogCollection> (dialogs);
			}

			UncheckSelection<SolutionHelper> (ref solutions);
			UncheckSelection<DialogCollection> (ref dialogs);

			converter.childOutput = solutions.ToArray ();
			converter.idHandle = dialogs.ToArray ();
			// Each invoker records the command type, which UncheckEditor later calls DisposeMemory
			// on.
			converter.managerAvailable = type;
		}

		return store.userDataHandle;
	}

	/// <summary>
	/// Finds the highest Precedence, starting at 0. It then removes entries below it only when
	/// AlwaysOverride is set, and i-- re-checks the slot shifted down by RemoveAt. For precedences
	/// [1, 3, 2] with AlwaysOverride only on the 1, the result is [3, 2].
	/// </summary>
	static void UncheckSelection<T> (ref List<T> currentPortType) where T : TemplateDictionary
	{
		var maxOrder = 0;
		foreach(var bestPort in currentPortType) {
			maxOrder = Math.Max (maxOrder, global::merged.PathSet.OpenPlugin(bestPort).Precedence);
		}

		// Remove and lower priority options
		for (int i = 0; i < currentPortType.Count; i++)
		{
			var setting = global::merged.PathSet.OpenPlugin(currentPortType[i]);
			if (setting.Precedence < maxOrder) {
				// if settings allows, remove options which are low priority options
				if (setting.AlwaysOverride) {
					currentPortType.RemoveAt (i--);
				}
			}
		}
	}

	/// <summary>
	/// Keeps, in their original order, the items whose OpenContext accepts the attribute.
	/// </summary>
	static List<A> JoinWindow<A> (IEnumerable<A> setEvent, DVMTagAttribute displayState) where A : TemplateDictionary
	{
		var resultCodeType = new List<A> ();
		foreach (var configAttribute in setEvent) {
            if (configAttribute.OpenContext(displayState))
            {
                resultCodeType.Add(configAttribute);
            }
		}
		return resultCodeType;
	}

	/// <summary>
	/// Keeps only the items tied for the highest Precedence, in input order. [2, 5, 5, 1] keeps
	/// both 5s. The threshold starts at 0, so items with negative precedence are dropped, and an
	/// all-negative input gives an empty list.
	/// </summary>
	static List<A> ReplacePartition<A>(IEnumerable<A> menuSet) where A : TemplateDictionary
	{
		var resultLogSetting = 0;
		var firstCode = new List<A> ();
		foreach (var codePriority in menuSet) {
			var mine = global::merged.PathSet.OpenPlugin (codePriority);
			if (mine.Precedence >= resultLogSetting) {
				if (mine.Precedence > resultLogSetting) {
					resultLogSetting = mine.Precedence;
					firstCode.Clear ();
				}
				firstCode.Add (codePriority);
			}
		}
		return firstCode;
	}

	/// <summary>
	/// Return attribute attached to connector class
	/// </summary>
	/// <returns>Atribute of type, else a set of default properties</returns>
	/// <param name="t">Connector</param>
	public static ComponentStream OpenPlugin(TemplateDictionary t)
	{
		// Inherited attributes count too. When several apply, only the first returned is used.
		var typeInfoConnectors = t.GetType ().GetCustomAttributes(typeof(ComponentStream), true);
		if (typeInfoConnectors.Length == 0) {
			return new ComponentStream(0 , false , false , 0);
		}
		return typeInfoConnectors [0] as ComponentStream;
	}

	/// <summary>
	/// Couples a toolbox UI to an export. childOutput routes panes. A finish pane closes the name
	/// queue and waits for the user's decision. A pane with a name and an approval publishes a
	/// per-name result. A bare name is queued for the UI. The UI receives the consuming queue plus
	/// confirm, lookup and close callbacks. Closing or Dispose fails every pending lookup and
	/// declines every unconsumed approval.
	/// </summary>
	private sealed class BitmapEventArgs : IDisposable
	{
		/// <summary>
		/// Null means no UI. childOutput then stays null, so callers test this field or replace the
		/// delegate before use.
		/// </summary>
		public readonly ToolboxTable urlInitialized;
		/// <summary>
		/// Result true means the user confirmed and false means the UI closed. A finish pane blocks
		/// on it.
		/// </summary>
		private readonly TaskCompletionSource<bool> userDataHandle = new TaskCompletionSource<bool>();
		public Action<DockingPaneSet> childOutput;
		/// <summary>
		/// Names fed to the UI. CompleteAdding ends the UI's consuming enumeration.
		/// </summary>
		private readonly BlockingCollection<string> idHandle = new BlockingCollection<string>();
		/// <summary>
		/// One TaskCompletionSource per name. It is created by whichever side, the publisher or the
		/// UI lookup, asks first.
		/// </summary>
		private readonly Dictionary<string, TaskCompletionSource<MethodLayout>> managerAvailable = new Dictionary<string, TaskCompletionSource<MethodLayout>>();
		/// <summary>
		/// Set once by UncheckEditor. Guarded by the lock on managerAvailable.
		/// </summary>
		private bool outputEnabled;

		public BitmapEventArgs(ToolboxTable barMenu)
		{
			this.urlInitialized = barMenu;
			if (barMenu != null)
			{
				this.childOutput = delegate(DockingPaneSet pane)
				{
					if (pane.managerAvailable != null)
					{
						this.idHandle.CompleteAdding();
						// Task.Result blocks this thread until the confirm or close callback
						// completes the task.
						if (this.userDataHandle.Task.Result)
						{
							pane.managerAvailable();
						}
					}
					else if (pane.urlInitialized != null && pane.userDataHandle != null)
					{
						lock (this.managerAvailable)
						{
							if (this.outputEnabled)
							{
								// After closing, a newly arriving result is declined at once by
								// calling its approval with false.
								pane.idHandle(false);
							}
							else
							{
								if (!this.managerAvailable.ContainsKey(pane.urlInitialized))
								{
									this.managerAvailable[pane.urlInitialized] = new TaskCompletionSource<MethodLayout>();
								}
								// SetResult throws InvalidOperationException if the same name is
								// published twice.
								this.managerAvailable[pane.urlInitialized].SetResult(new MethodLayout
								{
									urlInitialized = pane.userDataHandle,
									userDataHandle = pane.idHandle
								});
							}
						}
					}
					else
					{
						// Panes with only a name, such as those MenuStack sends, are queued for
						// the UI.
						this.idHandle.Add(pane.urlInitialized);
					}
				};
				// The UI is opened through the thread handler, while export threads feed the queue
				// and wait on the tasks.
				DeviceToken.aku.threadHandler.DisposeOutline(new ContextEventArgs(delegate
				{
					ControlInfo uIView = barMenu.userDataHandle;
					uIView.Invoke(new SelectionLayout
					{
						urlInitialized = this.idHandle.GetConsumingEnumerable(),
						userDataHandle = delegate
						{
							this.userDataHandle.SetResult(true);
						},
						childOutput = delegate(string deviceType)
						{
							lock (this.managerAvailable)
							{
								if (this.outputEnabled)
								{
									// Lookups after close are refused with an exception rather
									// than waiting forever.
									throw new InvalidOperationException(MemoryDesigner.PublishResource(18754));
								}
								if (!this.managerAvailable.ContainsKey(deviceType))
								{
									this.managerAvailable[deviceType] = new TaskCompletionSource<MethodLayout>();
								}
							}
							// Waits outside the lock so other panes can still publish. If
							// UncheckEditor faulted the task, Result throws AggregateException.
							MethodLayout result = this.managerAvailable[deviceType].Task.Result;
							lock (result)
							{
								if (result.userDataHandle != null)
								{
									// The approval is cleared after its call, so this lookup
									// cannot run it twice.
									result.userDataHandle(true);
									result.userDataHandle = null;
								}
							}
							return result.urlInitialized;
						},
						idHandle = delegate
						{
							// TrySetResult is used because confirm may already have completed the
							// task. False makes a waiting finish pane skip its action.
							bool flag = this.userDataHandle.TrySetResult(false);
							this.UncheckEditor();
						}
					});
				}));
			}
		}

		public void Dispose()
		{
			this.UncheckEditor();
		}

		/// <summary>
		/// Runs only once because of the flag. Results that already arrived have their pending
		/// approval called with false. TrySetException then fails only the tasks still waiting.
		/// </summary>
		private void UncheckEditor()
		{
			lock (this.managerAvailable)
			{
				if (this.outputEnabled)
				{
					return;
				}
				this.outputEnabled = true;
				foreach (TaskCompletionSource<MethodLayout> current in this.managerAvailable.Values)
				{
					if (current.Task.Status == TaskStatus.RanToCompletion)
					{
						MethodLayout result = current.Task.Result;
						if (result.userDataHandle != null)
						{
							result.userDataHandle(false);
							result.userDataHandle = null;
						}
					}
					bool flag = current.TrySetException(new InvalidOperationException(MemoryDesigner.PublishResource(18671)));
				}
			}
		}

		/// <summary>
		/// A published result: the name returned to the UI and the approval to call once.
		/// </summary>
		private sealed class MethodLayout
		{
			public string urlInitialized;
			public Action<bool> userDataHandle;
		}
	}

	/// <summary>
	/// A SolutionTree that can also carry a finish action. AddDomain copies the tree's fields with
	/// no action, so BitmapEventArgs routes it by name and approval.
	/// </summary>
	private sealed class DockingPaneSet : SolutionTree
	{
		public Action managerAvailable;

		public static DockingPaneSet AddDomain(SolutionTree things)
		{
			return new DockingPaneSet
			{
				urlInitialized = things.urlInitialized,
				userDataHandle = things.userDataHandle,
				childOutput = things.childOutput,
				managerAvailable = null,
				idHandle = things.idHandle
			};
		}
	}

	/// <summary>
	/// Pairs one attribute with a list of attributes. Both are fixed at construction.
	/// </summary>
	private sealed class VectorLayout
	{
		public readonly DVMTagAttribute urlInitialized;
		public readonly List<DVMTagAttribute> userDataHandle;

		public VectorLayout(DVMTagAttribute b, List<DVMTagAttribute> cData)
		{
			this.urlInitialized = b;
			this.userDataHandle = cData;
		}
	}

	/// <summary>
	/// Command type and token shared by every partition created in one UncheckEditor call.
	/// </summary>
	private sealed class QueueTree
	{
		public CommandType urlInitialized;
		public CancellationToken userDataHandle;
	}

	/// <summary>
	/// One converter with its DisposeMemory count in urlInitialized.
	/// </summary>
	private sealed class PartitionCollection
	{
		public int urlInitialized;
		public OutlineInvoker userDataHandle;
		public PathSet.QueueTree childOutput;
	}

	/// <summary>
	/// State captured by the two callbacks placed on each OutlineAttribute.
	/// </summary>
	private sealed class PartitionInfo
	{
		public OutlineInvoker urlInitialized;
		public OutlineAttribute userDataHandle;
		public PathSet.PartitionCollection childOutput;

		/// <summary>
		/// A count of -4 hands the attribute to the command's ListEditor. Otherwise LoadActivity
		/// runs with selectSource false, so ConfigManager skips the SolutionHelper choice and
		/// exports directly.
		/// </summary>
		internal void QuoteBookmark(string sceneCode, Action<IEnumerable<string>> updateCallback)
		{
			if (this.childOutput.urlInitialized == -4)
			{
				this.childOutput.childOutput.urlInitialized.ListEditor(this.childOutput.userDataHandle.userDataHandle);
			}
			else
			{
				PathSet.LoadActivity(this.urlInitialized, sceneCode, false, CancellationToken.None, null, null, null);
			}
		}

		/// <summary>
		/// Loads with source selection and the partition's token. It then replaces the shared
		/// DeviceToken.ald.idHandle handler with one that repeats the same load whenever that event
		/// fires.
		/// </summary>
		internal void DeleteBitmap(string code , IconHelper callback)
		{
			var invoker = new PathSet.BuilderInvoker {
				childOutput = this,
				urlInitialized = code,
				userDataHandle = callback
			};

			if (PathSet.userDataHandle != null)
			{
				// Remove last
				DeviceToken.ald.idHandle -= PathSet.userDataHandle;
			}

			PathSet.LoadActivity(this.urlInitialized, invoker.urlInitialized, true, this.childOutput.childOutput.userDataHandle, invoker.userDataHandle, this.userDataHandle, null);

			PathSet.userDataHandle = new EventHandler(invoker.QuoteBookmark);
			DeviceToken.ald.idHandle += PathSet.userDataHandle;
		}
	}

	/// <summary>
	/// Repeats DeleteBitmap's load with the same code, callback, attribute and original token.
	/// </summary>
	private sealed class BuilderInvoker
	{
		public string urlInitialized;
		public IconHelper userDataHandle;
		public PathSet.PartitionInfo childOutput;

		internal void QuoteBookmark(object b, EventArgs h)
		{
			PathSet.LoadActivity(this.childOutput.urlInitialized, this.urlInitialized, true, this.childOutput.childOutput.childOutput.userDataHandle, this.userDataHandle, this.childOutput.userDataHandle, null);
		}
	}

	/// <summary>
	/// Arguments of one LoadActivity request. userDataLength caches the DialogSite passed to
	/// RebuildPage.
	/// </summary>
	private sealed class ConfigManager
	{
		public OutlineInvoker urlInitialized;
		public bool userDataHandle;
		public IconHelper childOutput;
		public OutlineAttribute idHandle;
		public CancellationToken managerAvailable;
		public string outputEnabled;
		public ToolboxTable rootAddress;
		public DialogSite userDataLength;

		/// <summary>
		/// Returns if OrderReference rejects the attribute. With selectSource, several sources
		/// prompt the user (a null choice stops), one is used directly, and zero fall through to
		/// the export path. A chosen helper runs PublishDisk inside SelectFile under a progress
		/// display. A false result shows inf to the user.
		/// </summary>
		internal void UncheckQueue()
		{
			var editor = new PathSet.EditorService {
				userDataHandle = this
			};
			if (!this.urlInitialized.managerAvailable.OrderReference(this.urlInitialized.userDataHandle))
			{
				return;
			}
			var sources = this.urlInitialized.childOutput;
			editor.urlInitialized = null;
			if (this.userDataHandle) {
				// In this mode always show which converter to use
				if (sources.Length > 1)
				{
					// Have multiple sources
					// Must select one
					editor.urlInitialized = PathSet.UpdateFunction<SolutionHelper>(sources, MemoryDesigner.PublishResource(18868));

					if (editor.urlInitialized == null) {
						return;
					}
				} else if (sources.Length == 1) {
					// Single
					editor.urlInitialized = sources [0];
				}
			}

			if (editor.urlInitialized != null) {
				var progress = new PathSet.OutlineStream {
					userDataHandle = editor,
					urlInitialized = PathSet.UncheckQueue (this.childOutput)
				};
				// Empty without an attribute. Otherwise it is exCount followed by a separator
				// resource.
				var defaultName = this.idHandle == null ? "" : this.idHandle.exCount.ToString () + MemoryDesigner.PublishResource(2564);
				var saveName = this.urlInitialized.managerAvailable.attributes.HasFlag (DirectoryFactory.userDataHandle) ? MemoryDesigner.PublishResource(18943) : "";
				// The returned delegate is called only after SelectFile returns normally. On
				// cancellation just the progress sink is closed.
				var stopPresent = AssemblyConverter.CloseEditor(new Action<string>(progress.DisposeOutline), MemoryDesigner.PublishResource(18964), 
					new []{
						new Tuple<int,string>(180000 ,string.Format(MemoryDesigner.PublishResource(18979),
						defaultName, this.urlInitialized.userDataHandle.NamedPlural, saveName))
					});

				string inf;
				bool state;
				try {
					state = PathSet.SelectFile(new ContextEventArgs(progress.userDataHandle.DisposeOutline), 
						this.urlInitialized.userDataHandle.Named , null, MemoryDesigner.PublishResource(19062), out inf);
				}
				catch (OperationCanceledException) {
					progress.urlInitialized (false ,null);
					return;
				}

				stopPresent ();
				progress.urlInitialized (false, null);

				if (state) {
					EditorOptions.Tracker.ConnectLine (MemoryDesigner.PublishResource(19062), MemoryDesigner.PublishResource(19077), this.urlInitialized.userDataHandle.Named, -1);

					editor.urlInitialized.nativeShowOverride = this.childOutput;

					// The DialogSite is created once and reused on later runs. It later starts an
					// export with the toolbox handed to UpdateMethod.
					editor.urlInitialized.RebuildPage (this.urlInitialized.idHandle.Length != 0 , this.userDataLength ?? (this.userDataLength = new DialogSite(this.UpdateMethod)));
				} else {
					// Stop - Result not saved
					var completionStatus = EditorOptions.ShowMessageView.Invoke(new DiskQueue(MemoryDesigner.PublishResource(14241) , inf, null, null, null));
				}
			} else {
				// Finish
				using (var store = new BitmapEventArgs (this.rootAddress)) {
					// Dispose runs after DisposePackage returns and releases any toolbox lookups
					// still waiting.
					PathSet.DisposePackage (this.urlInitialized, this.outputEnabled, false, store);
				}
			}

		}

		/// <summary>
		/// Posts a BitmapTable export, bound to the given toolbox, to the thread handler.
		/// </summary>
		internal void UpdateMethod(ToolboxTable newUIDownload)
		{
			var table = new PathSet.BitmapTable {
				userDataHandle = this,
				urlInitialized = newUIDownload
			};
			DeviceToken.aku.threadHandler.DisposeOutline(new ContextEventArgs(table.DisposeOutline));
		}
	}

	/// <summary>
	/// Runs the chosen helper's PublishDisk with the invoker's command type and the request's
	/// token.
	/// </summary>
	private sealed class EditorService
	{
		public SolutionHelper urlInitialized;
		public PathSet.ConfigManager userDataHandle;

		internal void DisposeOutline()
		{
			this.urlInitialized.PublishDisk(this.userDataHandle.urlInitialized.managerAvailable, this.userDataHandle.managerAvailable);
		}
	}

	/// <summary>
	/// Adapts progress. Each reported name becomes a call of (true, name) on the sink.
	/// </summary>
	private sealed class OutlineStream
	{
		public System.Action<bool, string> urlInitialized;
		public PathSet.EditorService userDataHandle;

		internal void DisposeOutline(string intername)
		{
			this.urlInitialized(true , intername);
		}
	}

	/// <summary>
	/// Export started through the DialogSite with a newly supplied toolbox.
	/// </summary>
	private sealed class BitmapTable
	{
		public ToolboxTable urlInitialized;
		public PathSet.ConfigManager userDataHandle;

		internal void DisposeOutline()
		{
			using (var store = new PathSet.BitmapEventArgs (this.urlInitialized)) {
				var sceneDirectory = AssistantType.fkt ();
				bool dockActive = false;
				// dockActive is set when fkt returns 3 or more, or 2 while the source lacks
				// DirectoryFactory.userDataHandle.
				if (sceneDirectory >= 2) {
					if (!this.userDataHandle.urlInitialized.managerAvailable.attributes.HasFlag (DirectoryFactory.userDataHandle) 
						|| sceneDirectory >= 3) {
						dockActive = true;
					}
				}
				// A true dockActive reaches FreeBitmap as initialPaneState, which strips
				// EmulatorTree.outputEnabled from each dialog's options.
				PathSet.DisposePackage (this.userDataHandle.urlInitialized, this.userDataHandle.outputEnabled, dockActive, store);
			}
		}
	}

	/// <summary>
	/// Label for one dialog: system name followed by pathQuery of its device, as used for the
	/// mixed-list case.
	/// </summary>
	private sealed class DatabaseQueue
	{
		public System.Func<string, string> urlInitialized;

		internal string PublishResource(DialogCollection getConverter)
		{
			return getConverter.DisableComponent + this.urlInitialized(getConverter.TestConnection);
		}
	}

	/// <summary>
	/// FreeDevice's state. UncheckEditor is the finish action the toolbox runs after confirmation.
	/// </summary>
	private sealed class PluginStream
	{
		public PathSet.BitmapEventArgs urlInitialized;
		public OutlineInvoker userDataHandle;
		public AssistantProvider childOutput;
		public string idHandle;
		public bool managerAvailable;
		public List<DialogCollection> outputEnabled;

		internal void UncheckEditor()
		{
			PathSet.FreeBitmap(this.childOutput, this.userDataHandle, this.idHandle, this.managerAvailable, this.urlInitialized, this.outputEnabled);
		}
	}

	private sealed class StoreProvider
	{
		public string urlInitialized;

		/// <summary>
		/// Ordinal, case-insensitive comparison. Dialogs with a null path never match the non-null
		/// preference.
		/// </summary>
		internal bool PublishResource(DialogCollection eventInvoker)
		{
			return string.Equals(eventInvoker.TestConnection, this.urlInitialized, StringComparison.OrdinalIgnoreCase);
		}
	}

	/// <summary>
	/// Sends every name from BuildSymbol to the toolbox as a bare-name pane, so it is queued for
	/// the UI.
	/// </summary>
	private sealed class MenuStack
	{
		public DialogCollection urlInitialized;
		public PathSet.PluginStream userDataHandle;

		internal void DisposeOutline()
		{
			foreach (string current in this.urlInitialized.BuildSymbol(this.userDataHandle.urlInitialized.urlInitialized.urlInitialized, this.userDataHandle.userDataHandle.managerAvailable.attributes))
			{
				this.userDataHandle.urlInitialized.childOutput(new PathSet.DockingPaneSet
				{
					urlInitialized = current
				});
			}
        }
	}

	/// <summary>
	/// State shared by FreeBitmap and its callbacks. childOutput is the current dialog index,
	/// idHandle the per-dialog options, outputEnabled the lock object, rootAddress the finished
	/// flag, and queryHandle the cached cancel delegate.
	/// </summary>
	private sealed class BuilderHelper
	{
		public OutlineInvoker urlInitialized;
		public StoreSet userDataHandle;
		public int childOutput;
		public List<string[]> idHandle;
		public IList<DialogCollection> managerAvailable;
		public object outputEnabled;
		public bool rootAddress;
		public CancellationTokenSource userDataLength;
		public PathSet.BitmapEventArgs parentReason;
		public Action queryHandle;

		internal string[] TestBuilder(DialogCollection converter)
		{
			var dockState = converter.ExitBitmap (this.urlInitialized.managerAvailable).urlInitialized;
			if (dockState == null) {
				// An empty array keeps the later SelectMany and Sum working when a dialog has no
				// extra options.
				dockState = new string[0];
			}
			return dockState;
		}

		internal void DisposePackage()
		{
			// The delegate is cached, so every call schedules the same instance. Task.Run keeps
			// the raising event from waiting on the lock.
			var emptyElements = this.queryHandle ?? (this.queryHandle = NavigateDisk);
			var nodeData = Task.Run (emptyElements);
		}

		internal void NavigateDisk()
		{
			var nodeText = this.outputEnabled;
			lock (nodeText)
			{
				this.rootAddress = true;
				// CancelAfter(0) cancels at once. Setting rootAddress under the lock stops later
				// progress text from replacing this message.
				this.userDataLength.CancelAfter(0);
				this.userDataHandle.UncheckSelection(MemoryDesigner.PublishResource(19094), "");
			}
		}

		/// <summary>
		/// Forwards a device tree as a pane without a finish action. It reaches BitmapEventArgs
		/// routing or, without a toolbox, the immediate approval.
		/// </summary>
		internal void FreeDevice(SolutionTree deviceInfo)
		{
			this.parentReason.childOutput(PathSet.DockingPaneSet.AddDomain(deviceInfo));
		}
	}

	/// <summary>
	/// Progress handler, called directly by FreeBitmap and through each dialog's rootWrapper event.
	/// </summary>
	private sealed class ResourceStream
	{
		public string urlInitialized;
		public PathSet.BuilderHelper userDataHandle;

		internal void DisposeOutline(object remaining, SelectionList options)
		{
			var resourceType = this.userDataHandle.userDataHandle;
			int architectureType;

			if (this.userDataHandle.childOutput >= 0)
			{
				// Option index: the option lengths of earlier dialogs, plus the in-dialog offset,
				// plus 1 for dockOption at index 0.
				architectureType = this.userDataHandle.idHandle.Take(this.userDataHandle.childOutput).Sum(x => x.Length) + options.childOutput + 1;
			}
			else {
				architectureType = 0;
			}
			resourceType.CloneToolbox = architectureType;

			var completeFrame = options.userDataHandle;
			this.userDataHandle.userDataHandle.CloseConfig = completeFrame;
			if (!completeFrame) {
				// Float arithmetic, because options.urlInitialized is a float. With 3 dialogs and
				// the second at 0.5, the result is (0.5 + 1) / 3 = 0.5.
				this.userDataHandle.userDataHandle.JoinSelection = (options.urlInitialized + this.userDataHandle.childOutput) / this.userDataHandle.managerAvailable.Count;
			}
			lock (this.userDataHandle.outputEnabled) {
				if (!this.userDataHandle.rootAddress)
				{
					// Falls back to this stream's default text when the report carries none.
					// Messages are skipped once the export is marked finished.
					this.userDataHandle.userDataHandle.UncheckSelection(options.idHandle ?? this.urlInitialized , options.managerAvailable);
				}
			}
		}
	}

	private sealed class DriveLoader
	{
		public DialogCollection urlInitialized;
		public Func<IEnumerable<DataViewModel>> userDataHandle;
		public PathSet.ResourceStream childOutput;

		/// <summary>
		/// With a toolbox, the items come from the toolbox table. Otherwise UpdateMethod gathers
		/// them from the command types this dialog accepts.
		/// </summary>
		internal IEnumerable<DataViewModel> QuoteBookmark()
		{
			if (this.childOutput.userDataHandle.parentReason.urlInitialized != null) {
				var displayName = this.childOutput.userDataHandle.parentReason.urlInitialized.urlInitialized;
				return displayName;
			}
			return PathSet.UpdateMethod(this.childOutput.userDataHandle.urlInitialized.managerAvailable, this.urlInitialized);
		}

		/// <summary>
		/// Passes the gathered items and the command's attributes to the dialog's IncreaseRegistry.
		/// </summary>
		internal void DeleteBitmap()
		{
			this.urlInitialized.IncreaseRegistry(this.userDataHandle(), this.childOutput.userDataHandle.urlInitialized.managerAvailable.attributes);
		}
	}

	private sealed class TextFileStack
	{
		public Dictionary<DVMTagAttribute, int> urlInitialized;
		public CommandType userDataHandle;
		public DVMTagAttribute[] childOutput;
		public SolutionQueue idHandle;
		public AutoResetEvent managerAvailable;

		/// <summary>
		/// A key refreshes one count, and null refreshes every key. Once no count is -2, the
		/// handler detaches itself and signals the waiting AttachClient.
		/// </summary>
		internal void AddDomain(bool result, DVMTagAttribute key)
		{
			if (key != null)
			{
				this.urlInitialized[key] = this.userDataHandle.DisposeMemory(key, CancellationToken.None);
			}
			else
			{
				DVMTagAttribute[] array = this.childOutput;
				for (int i = 0; i < array.Length; i++)
				{
					DVMTagAttribute aKey = array[i];
					this.urlInitialized[aKey] = this.userDataHandle.DisposeMemory(aKey, CancellationToken.None);
				}
			}
		    
			// Check if we have everything
			if (this.urlInitialized.All(x => x.Value != -2)) {
				// Found everything
				this.userDataHandle.propStoreDisposed -= this.idHandle;
				bool cData = this.managerAvailable.Set ();
			}
		}
	}

	/// <summary>
	/// System name and package name used in SelectFile's messages.
	/// </summary>
	private sealed class DeviceTree
	{
		public string urlInitialized;
		public string userDataHandle;
	}

	private sealed class BitmapFactory
	{
		public Exception urlInitialized;
		public PathSet.DeviceTree userDataHandle;

		/// <summary>
		/// Fills a report from resource 19141 with the system, the package and the full exception
		/// text.
		/// </summary>
		internal void DisposeOutline(ComponentCollection store)
		{
			store (MemoryDesigner.PublishResource(19141), new object[]{
				this.userDataHandle.urlInitialized,
				this.userDataHandle.userDataHandle,
				this.urlInitialized.ToString ()
			});
		}
	}

	private sealed class PaneSite
	{
		public List<DVMTagAttribute> urlInitialized;
		public List<OutlineInvoker> userDataHandle;

		public WindowOptions childOutput;

		/// <summary>
		/// Adds an invoker only for an attribute not seen before. Each new invoker takes
		/// queryHandle and idToken from the window options.
		/// </summary>
		internal void QuoteBookmark(DVMTagAttribute component)
		{
			if (!this.urlInitialized.Contains(component))
			{
				this.userDataHandle.Add(new OutlineInvoker
				{
					userDataHandle = component,
					urlInitialized = this.childOutput.queryHandle,
					outputEnabled = this.childOutput.idToken
				});
				this.urlInitialized.Add(component);
			}
		}
	}

	private sealed class AssistantEditor
	{
		public DVMTagAttribute urlInitialized;

		/// <summary>
		/// The argument must be a DVMTagAttribute. The as cast yields null for anything else, and
		/// calling Equals on it then throws.
		/// </summary>
		internal bool PublishResource(object inST)
		{
			return (inST as DVMTagAttribute).Equals(this.urlInitialized);
		}
	}
}
}
