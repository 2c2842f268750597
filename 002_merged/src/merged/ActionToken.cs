/*
 * Connects a TemplateSerializer and a FormLoader. LoadActivity keeps the serializer in
 * rootAddress, subscribes handlers to its events and to formView.activeLog, and initializes the
 * helper fields from parts of the serializer. It then passes DisposePackage to PrintAssembly.
 * DisposePackage hands FreeBitmap to threadHandler.DisposeOutline. FreeBitmap reads the current
 * AssistantType state, calls NavigateDisk to set text and a flag on rootAddress, and then calls
 * FreeDevice to set CloseConfig on the CommandDesigner entries.
 */
namespace merged
{
	public sealed class ActionToken
	{
		public DialogHelper urlInitialized = new DialogHelper();

		public DirectoryStream userDataHandle = new DirectoryStream();
		public ActivityAttribute childOutput = new ActivityAttribute();

		public FunctionProvider idHandle = new FunctionProvider();
		public MenuDesigner outputEnabled = new MenuDesigner();

		public PackageResolver managerAvailable;

		/// <summary>
		/// Assigned only in LoadActivity. NavigateDisk and UpdateMethod dereference it, so
		/// LoadActivity has to run before either of them.
		/// </summary>
		private TemplateSerializer rootAddress;

		public ActionToken()
		{
		}

		public void LoadActivity(TemplateSerializer thumbView, FormLoader formView)
		{
			rootAddress = thumbView;
			rootAddress.ToggleVector = DeviceToken.aku.platform.DisposePackage;

			formView.activeLog += NavigateDisk;

			thumbView.childOutput += DeviceToken.alf.JoinCommand;
			thumbView.idHandle += DeviceToken.alh.ToggleRegistry;
			thumbView.userDataLength += UncheckQueue;
			thumbView.outputEnabled += TestBuilder;
			thumbView.managerAvailable += formView.idToken.DisposeOutline;
			thumbView.rootAddress += DeviceToken.alc.TestBuilder;

			thumbView.parentReason += () => DeviceToken.ald.ReplacePartition(AssemblyType.urlInitialized);

			thumbView.queryHandle += () =>
			{
				EditorOptions.Tracker.ConnectLine(MemoryDesigner.PublishResource(22417), MemoryDesigner.PublishResource(25351), "", -1);
				CommandDesigner.childOutput.propStoreDisposed.CheckConnection();
			};

			thumbView.idToken += () =>
			{
				EditorOptions.Tracker.ConnectLine(MemoryDesigner.PublishResource(22417), MemoryDesigner.PublishResource(25410), "", -1);
				DeviceToken.ala.alv.ToggleRegistry();
			};

			urlInitialized.UpdateLine(thumbView.expertMode);
			userDataHandle.UpdateLine(thumbView.FormatNode);
			childOutput.UpdateLine(thumbView, thumbView.ListIcon, thumbView.deviceTextView);
			outputEnabled.DisposePackage(thumbView.backupPermissionsView, childOutput);
			// Replaced on every LoadActivity call. The resolver and idHandle.UncheckQueue get the
			// same five CommandDesigner entries, and the resolver's urlInitialized event writes
			// its value back to thumbView.CloneAssistant.
			managerAvailable = new PackageResolver(new BuilderAttribute[] { CommandDesigner.urlInitialized, CommandDesigner.userDataHandle, CommandDesigner.idHandle, CommandDesigner.childOutput, CommandDesigner.managerAvailable });
			managerAvailable.urlInitialized += (browse) => thumbView.CloneAssistant = browse;
			idHandle.UncheckQueue(thumbView.backupMenu, new BuilderAttribute[] { CommandDesigner.urlInitialized, CommandDesigner.userDataHandle, CommandDesigner.idHandle, CommandDesigner.childOutput, CommandDesigner.managerAvailable });

			thumbView.SplitStore = DeviceStack.urlInitialized;

			// Runs last, after every handler and helper has been set up, and passes DisposePackage
			// as the callback.
			thumbView.PrintAssembly(DisposePackage, ConditionEventArgs.userDataHandle);
		}

		void UncheckQueue()
		{
			// Starts as the fkt count formatted by ConnectLine.
			string value = AssistantType.ConnectLine(AssistantType.fkt());
			// A null FormatMenuItem() replaces the formatted count with fixed text.
			if (AssistantType.FormatMenuItem() == null)
				value = MemoryDesigner.PublishResource(25062);

			ControlDictionary.QuoteBookmark(MemoryDesigner.PublishResource(25087) + AssistantType.versionSet + MemoryDesigner.PublishResource(25166) + value);

			EditorOptions.Tracker.ConnectLine(MemoryDesigner.PublishResource(25237), MemoryDesigner.PublishResource(25256), "", -1);
		}

		string UpdateMethod()
		{
			MenuSerializer label;

			// Any exception while reading the property chain returns a fixed fallback string
			// instead of propagating.
			try
			{
				label = rootAddress.backupMenu.LoadActivity.ItemIcon;
			}
			catch
			{
				return MemoryDesigner.PublishResource(25263);
			}

			// Three ItemIcon values share one result, two others share a second, and every other
			// value falls through to a third.
			if ((label == MenuSerializer.idHandle) || (label == MenuSerializer.parentReason) || (label == MenuSerializer.queryHandle))
				return MemoryDesigner.PublishResource(7444);

			if ((label == MenuSerializer.userDataHandle) || (label == MenuSerializer.childOutput))
				return MemoryDesigner.PublishResource(12672);

			return MemoryDesigner.PublishResource(25282);
		}

		void TestBuilder() 
		{
			ControlDictionary.QuoteBookmark(AssistantType.versionInstance);
		}
		void DisposePackage()
		{
			// FreeBitmap is not called directly here; it is passed to DisposeOutline.
			DeviceToken.aku.threadHandler.DisposeOutline(FreeBitmap);
		}

		void NavigateDisk(string timeout, int misses, bool reloading)
		{
			DeviceToken.aku.uiFactory.UncheckEditor(MenuQueue.CopyForm());

			// By default parameters is empty and role is fixed text. For example, misses 3 gives
			// role = timeout and parameters formatted with 3, while misses 1 with reloading false
			// keeps both defaults.
			string parameters = "";
			string role = MemoryDesigner.PublishResource(25317);
			if (misses > 1 || reloading)
			{
				role = timeout;
				parameters = string.Format(MemoryDesigner.PublishResource(25342), AssistantType.ConnectLine(misses));
			}

			rootAddress.SaveDisk = parameters;
			rootAddress.ResolveImage = role;

			// True whenever misses is 0 or 1, whatever fld returns; for example, misses 2
			// gives false.
			rootAddress.showPurchase = (AssistantType.fld() && misses <= 1) || (misses <= 1);
		}

		void FreeDevice()
		{
			CommandDesigner.managerAvailable.CloseConfig = true;
			CommandDesigner.urlInitialized.CloseConfig = true;
			// Copies JoinSelection as it is at this call; nothing here updates it later.
			CommandDesigner.idHandle.CloseConfig = DeviceToken.aku.platform.JoinSelection;

			// True only when count is at least 1 and enabled is true; for example, count 0 gives
			// false.
			ResourceDesigner<string, int, bool> handler = (text, count, enabled) => CommandDesigner.userDataHandle.CloseConfig = count >= 1 && enabled;
			AssistantType.eig.ToggleRegistry += handler;
			// Runs once now so the state matches current values before the first ToggleRegistry event.
			handler("", AssistantType.fkt(), AssistantType.fld());
		}

		void FreeBitmap()
		{
			// A null from flg becomes an empty string, so NavigateDisk never receives a null
			// timeout.
			string control = AssistantType.flg() ?? "";

			NavigateDisk(control, AssistantType.fkt(), AssistantType.fld());

			// Runs after NavigateDisk has updated rootAddress.
			FreeDevice();
		}
	}
}
