/*
 * Wires the main view's menu actions, status display and backup controls to their handlers and to
 * the shared controllers in DeviceToken. ToggleRegistry(view, token) must run first: it stores the
 * view as connectionManager, which the status and label handlers later read, subscribes the
 * handlers and queues RemoveDomain on the view. That queued step runs RemoveSelection through the
 * layout's thread handler. RemoveSelection pushes the current status into the view and then
 * enables the backup commands.
 */
using AppKit;
using CoreText;
using CoreGraphics;
using Newtonsoft.Json;
using Foundation;
using System.Runtime.CompilerServices;

namespace merged
{
	public sealed class DirectoryList
	{
		public ComponentResolver lockCollection = new ComponentResolver();
		
		public DirectoryStream alt = new DirectoryStream();
		
		public SymbolTable alu = new SymbolTable();
		
		public PackageResolver alw;
		
		public FunctionProvider alv = new FunctionProvider();
		
		private ConnectionManager connectionManager;
		
		public MenuDesigner alx = new MenuDesigner();
		
		public ICloudReminderPresenter aly = new ICloudReminderPresenter();
		
		public void ToggleRegistry(TemplateSerializer view, StreamProvider token)
		{
			// Stored first because handlers subscribed below read connectionManager when they
			// fire.
			connectionManager = view;
			
			connectionManager.DeleteDomain = DeviceToken.aku.platform.BuildDisk;
			
			// The ToggleRegistry overload attached here and on SplitQueue is chosen by each
			// event's delegate type.
			token.ToggleRegistry += ToggleRegistry;
			view.RemoveOptions += DeviceToken.ale.ToggleRegistry;
			view.EnableStore += DeviceToken.alh.ToggleRegistry;
			view.SplitQueue += ToggleRegistry;
			view.SaveAction += BuildDisk;
			view.BatchBuildPackage += token.ekl.ToggleRegistry;
			view.EditForm += DeviceToken.alc.TestBuilder;
			view.ReplaceConfig += () => DeviceToken.ald.ReplacePartition(AssemblyType.urlInitialized);
			// Each of these four menu actions sends a different usage event through
			// AssistantType.eih.
			view.ToggleRegistry += () => AssistantType.eih.CheckPage(PartitionFactory.ToggleRegistry(24120));
			view.EditMenuItem += () => AssistantType.eih.CheckPage(PartitionFactory.ToggleRegistry(24147));
			view.BuildDisk += () => AssistantType.eih.CheckPage(PartitionFactory.ToggleRegistry(24172));
			view.RemoveDomain += () => AssistantType.eih.CheckPage(PartitionFactory.ToggleRegistry(24195));
			view.InsertProject += () =>
			{
				AssistantType.eih.ConnectLine(PartitionFactory.ToggleRegistry(21318),
					PartitionFactory.ToggleRegistry(24220),
					"",
					-1);
				CommandDesigner.childOutput.propStoreDisposed.CheckConnection();
			};
			view.CopyPage += () =>
			{
				AssistantType.eih.ConnectLine(PartitionFactory.ToggleRegistry(21318),
					PartitionFactory.ToggleRegistry(24279),
					"",
					-1);
				DeviceToken.ala.alv.ToggleRegistry();
			};
			
			lockCollection.ReduceAssistant(view.expertMode);
			alt.UpdateLine(view.FormatNode);
			alu.UpdateLine(view, view.ListIcon, view.deviceTextView);
			alx.DisposePackage(view.backupPermissionsView, alu);
			aly.ToggleRegistry(view.icloudReminder);
			// The same five commands go to both alw and alv; alw reports its enabled state back to
			// view.IncreasePlugin.
			alw = new PackageResolver(new BuilderAttribute[]
			{
				CommandDesigner.urlInitialized,
				CommandDesigner.userDataHandle,
				CommandDesigner.idHandle,
				CommandDesigner.childOutput,
				CommandDesigner.managerAvailable
			});
			alw.urlInitialized += enabled => view.IncreasePlugin = enabled;
			alv.UncheckQueue(view.backupMenu, new BuilderAttribute[]
			{
				CommandDesigner.urlInitialized,
				CommandDesigner.userDataHandle,
				CommandDesigner.idHandle,
				CommandDesigner.childOutput,
				CommandDesigner.managerAvailable
			});
			view.FreeEmulator = NetworkLayout.lockCollection;
			// Both entries start as false.
			connectionManager.BuildStore[OptionsSerializer.nextWrapper] = false;
			connectionManager.BuildStore[OptionsSerializer.lockCollection] = false;
			// RemoveDomain is queued through PrintAssembly rather than called inline.
			view.PrintAssembly(RemoveDomain, ConditionEventArgs.userDataHandle);
		}
		
		private void ToggleRegistry()
		{
			// Builds a link from two fixed parts, AssistantType.versionSet and an environment text
			// derived from AssistantType.fkt, then reports the action through eih.
			string environment = AssistantType.ConnectLine(AssistantType.fkt());
			if (AssistantType.FormatMenuItem() == null)
			{
				// A null result from AssistantType.FormatMenuItem replaces the environment text.
				environment = PartitionFactory.ToggleRegistry(23831);
			}
			UrlLauncher.fmr(PartitionFactory.ToggleRegistry(23856) + AssistantType.versionSet + PartitionFactory.ToggleRegistry(23935) + environment);
			
			AssistantType.eih.ConnectLine(PartitionFactory.ToggleRegistry(24006),
				PartitionFactory.ToggleRegistry(24025),
				"",
				-1);
		}
		
		/// <summary>
		/// Maps the backup menu's state to a label. Any exception while reading the chain gives one
		/// fallback text, three states share one text, two others share another, and every
		/// remaining state gets a default.
		/// </summary>
		private string fer()
		{
			MenuSerializer details;
			try
			{
				details = connectionManager.backupMenu.LoadActivity.ItemIcon;
			}
			catch
			{
				return PartitionFactory.ToggleRegistry(24032);
			}
			
			if (details == MenuSerializer.idHandle || details == MenuSerializer.parentReason || details == MenuSerializer.queryHandle)
			{
				return PartitionFactory.ToggleRegistry(7539);
			}
			if (details == MenuSerializer.userDataHandle || details == MenuSerializer.childOutput)
			{
				return PartitionFactory.ToggleRegistry(12367);
			}
			return PartitionFactory.ToggleRegistry(24051);
		}
		
		/// <summary>
		/// Passes AssistantType.versionInstance to UrlLauncher.fmr.
		/// </summary>
		private void BuildDisk()
		{
			UrlLauncher.fmr(AssistantType.versionInstance);
		}
		
		private void RemoveDomain()
		{
			// Runs RemoveSelection through the layout's thread handler rather than calling it
			// directly.
			DeviceToken.aku.threadHandler.DisposeOutline(RemoveSelection);
		}
		
		/// <summary>
		/// Without a level above 1 or an active state, the view shows a fixed title and empty
		/// detail. For example, level 1 with active false keeps the fixed title, while level 2
		/// shows text and the formatted level. showPurchase ends up true for any level at most 1
		/// and false above it.
		/// </summary>
		private void ToggleRegistry(string text, int level, bool active)
		{
			string detail = "";
			string title = PartitionFactory.ToggleRegistry(24086);
			if ((level > 1 | active))
			{
				title = text;
				detail = string.Format(PartitionFactory.ToggleRegistry(24111), AssistantType.ConnectLine(level));
			}
			
			connectionManager.ShowConfig = detail;
			connectionManager.UncheckNetwork = title;

			connectionManager.showPurchase = (AssistantType.fld() && level <= 1) || level <= 1;
		}
		
		private void EditMenuItem()
		{
			// Two commands are always enabled here; idHandle follows the platform setting.
			CommandDesigner.managerAvailable.CloseConfig = true;
			CommandDesigner.urlInitialized.CloseConfig = true;
			CommandDesigner.idHandle.CloseConfig = DeviceToken.aku.platform.RemoveOptions;
			// userDataHandle is enabled only when level is at least 1 and active is true.
			RegistrySite<string, int, bool> handler = (text, level, active) => CommandDesigner.userDataHandle.CloseConfig = (level >= 1 & active);
			AssistantType.eig.ToggleRegistry += handler;
			// Invoked once immediately with current values, so userDataHandle is correct before
			// any change event arrives.
			handler("", AssistantType.fkt(), AssistantType.fld());
		}
		
		private void RemoveSelection()
		{
			// A null value from flg becomes an empty string before it is shown.
			string b = AssistantType.flg() ?? "";
			ToggleRegistry(b, AssistantType.fkt(), AssistantType.fld());
			EditMenuItem();
		}
	}
}
