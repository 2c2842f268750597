/*
 * A window controller that builds its child controllers when it is constructed and wires menu,
 * button and window events to its own events. It then decides which panels are visible from a
 * state value. Actions registered before the window loads are queued per stage in firstHandler and
 * replayed in WindowDidLoad; actions registered after that run at once. TestConnection picks a
 * panel set for each DeviceStack value. SaveNetwork, through BackupsCache and ValidateCache, can
 * hold state changes behind the loading screen and apply the last requested state when the hold is
 * released. Toolbar items are inserted or removed according to the window width and the purchase
 * flag, with a dictionary tracking whether each item is present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using norbera.presenter;
using AppKit;
using Foundation;
using ObjCRuntime;
using CoreGraphics;
using OptionsLoader = norbera.AppKit.OptionsLoader;
using QueueType = norbera.services.QueueType;

namespace merged
{
	public sealed partial class StreamScope : NSWindowController, TemplateSerializer
	{
		/// <summary>
		/// Panel names passed to ExtractEditor(List); a panel is hidden unless its value is in the
		/// list.
		/// </summary>
		enum RegistryProvider
		{
			Connect,
			Details,
			Welcome,
			Loading,
			Password,
			Navigation,
			Intro
		}

		/// <summary>
		/// Each event starts as an empty delegate, so the small handler methods below can raise it
		/// without a null check.
		/// </summary>
		public event FunctionAttribute urlInitialized = delegate { };
		public event FunctionAttribute userDataHandle = delegate { };
		public event FunctionAttribute childOutput = delegate { };
		public event FunctionAttribute idHandle = delegate { };
		public event FunctionAttribute managerAvailable = delegate { };
		public event FunctionAttribute outputEnabled = delegate { };
		public event FunctionAttribute rootAddress = delegate { };
		public event FunctionAttribute userDataLength = delegate { };
		public event FunctionAttribute parentReason = delegate { };
		public event FunctionAttribute queryHandle = delegate { };
		public event FunctionAttribute idToken = delegate { };
		public event BitmapSettings<string> optionsInitialized;

		// The menu events that DirectoryList wires (ConnectionManager); OpenContext raises those the
		// main menu controller has items for.
		public event Action RemoveOptions = delegate { };
		public event Action EnableStore = delegate { };
		public event Action SplitQueue = delegate { };
		public event Action SaveAction = delegate { };
		public event Action BatchBuildPackage = delegate { };
		public event Action EditForm = delegate { };
		public event Action ReplaceConfig = delegate { };
		public event Action ToggleRegistry = delegate { };
		public event Action EditMenuItem = delegate { };
		public event Action BuildDisk = delegate { };
		public event Action RemoveDomain = delegate { };
		public event Action InsertProject = delegate { };
		public event Action CopyPage = delegate { };

		/// <summary>
		/// Loading-screen controller created in OpenContext; DisconnectMenu, ModalRegistry and the
		/// state methods use it, so they need OpenContext to have run.
		/// </summary>
		ReferenceResolver logInstance;
		TileBoard dataList;
		CleanMyPhone.SolutionScope fontAvailable;
		public DiskResolver valuesLength;
		StubContext previousFont;
		SymbolScope previousWindow;
		/// <summary>
		/// Pane last handled by ShowAddin; null until the first pane change, which makes UpdateLine
		/// use the 924 threshold.
		/// </summary>
		ToolboxStack? propStoreDisposed;
		AspectAttribute currentId;
		PaneSelector childId;
		PageInfo activeLog;
		/// <summary>
		/// False until WindowDidLoad drains firstHandler; after that PrintAssembly runs actions
		/// immediately.
		/// </summary>
		bool lockMap;

		/// <summary>
		/// Queue of actions per stage for PrintAssembly. Only these three stages have lists, so
		/// queuing under any other stage before the window loads throws KeyNotFoundException.
		/// </summary>
		Dictionary<ConditionEventArgs, List<Action>> firstHandler = new Dictionary<ConditionEventArgs, List<Action>>() {
			{ ConditionEventArgs.urlInitialized, new List<Action>() },
			{ ConditionEventArgs.userDataHandle, new List<Action>() },
			{ ConditionEventArgs.childOutput, new List<Action>() }
		};

		/// <summary>
		/// Border colour used while the window is key; the lighter one below is used when it
		/// resigns key.
		/// </summary>
		readonly NSColor lineSet = NSColor.FromRgb(165, 165, 165);
		readonly NSColor containerCollection = NSColor.FromRgb(219, 219, 219);

		WindowDesigner<DetailsVM> previousPath;
		/// <summary>
		/// Whether each toolbar item is currently believed to be in the toolbar. It is seeded from
		/// the live toolbar on first use, so RebuildPage and InsertProcess act only when this
		/// record differs from the wanted state.
		/// </summary>
		Dictionary<NSToolbarItem, bool> toolbarStatusNotRemoved = new Dictionary<NSToolbarItem, bool>();

		#region Constructors

		// Called when created from unmanaged code
		public StreamScope(IntPtr handle) : base(handle)
		{
			CreateChildControllers();
		}

		[Export("initWithCoder:")]
		public StreamScope(NSCoder coder) : base(coder)
		{
			CreateChildControllers();
		}

		// Made in code by the application delegate (DialogContext): there are no nib files.
		public StreamScope() : base("MainWindow")
		{
			CreateChildControllers();
		}
		#endregion

		/// <summary>
		/// Every constructor calls this, so the child controllers exist before AwakeFromNib and
		/// OpenContext use them.
		/// </summary>
		void CreateChildControllers()
		{
			MainMenuController = new SelectionSite();
			expertMode = new EmulatorContext();
			deviceTextView = new ComponentList();
			extractView = new OverviewTabController();
			previewView = new PackageEditor();
			backupMenu = new BitmapStack();
			previousFont = new StubContext();
			icloud2FAChallenge = new AssistantManager();
			activeWindow = new BitmapLayout();
			fontAvailable = new CleanMyPhone.SolutionScope();
			childId = new PaneSelector(this);
			valuesLength = new DiskResolver();

			// Selectors that WindowDesigner reads from each DetailsVM; here only the Details
			// member is watched.
			Func<DetailsVM, object>[] detailSelectors = new Func<DetailsVM, object>[] {
				data => data.Details
			};

			previousPath = new WindowDesigner<DetailsVM>(LoadMenuItem, detailSelectors);
		}

		public ConnectionAttribute FormatNode {
			get { return extractView; }
		}

		bool isFindCmdEnable = false;

		public TemplateSettings ListIcon {
			get {
				return this.dataList;
			}
		}

		public SymbolScope backupPermissionsView {
			get { return previousWindow; }
			set { previousWindow = value; }
		}
		public PageInfo SdkActions {
			get { return activeLog; }
			set { activeLog = value; }
		}
		public void DeployImage(bool getEmulator, bool getList, bool getIcon)
		{
			valuesLength.TestBuilder(getEmulator, getList, getIcon);
		}

		/// <summary>
		/// Before WindowDidLoad the action is queued under its stage; after that it runs on the
		/// calling thread. The lock is still held while it runs, so the flag check and the queueing
		/// cannot interleave with the drain in WindowDidLoad.
		/// </summary>
		public void PrintAssembly(Action action, ConditionEventArgs stage)
		{
			lock (firstHandler)
			{
				if (!lockMap)
				{
					firstHandler[stage].Add(action);
					return;
				}
				action();
			}
		}

		/// <summary>
		/// The queues are replayed in a fixed order: all childOutput actions, then userDataHandle,
		/// then urlInitialized, each in registration order. The flag is set inside the same lock,
		/// so no action can be queued after the drain and then never run.
		/// </summary>
		public override void WindowDidLoad()
		{
			lock (firstHandler)
			{
				var pending = firstHandler[ConditionEventArgs.childOutput]
					.Concat(firstHandler[ConditionEventArgs.userDataHandle])
					.Concat(firstHandler[ConditionEventArgs.urlInitialized]);
				foreach (var action in pending)
					action();

				lockMap = true;
			}

			// The top border darkens while the window is key and lightens when it resigns key.
			BuildSymbol.DidBecomeKey += SearchSelection;
			BuildSymbol.DidResignKey += DisposeCondition;

			// The first item's title depends on which side of that version OptionsLoader.urlInitialized
			// falls; it stays as it is when the popup has no items or the resource is no version string.
			if (addDataSelect.Items.Length > 0 && Version.TryParse(MemoryDesigner.PublishResource(137186), out var firstVersion))
				addDataSelect.Items[0].Title = OptionsLoader.urlInitialized > firstVersion
					? MemoryDesigner.PublishResource(137214)
					: MemoryDesigner.PublishResource(137197);
		}

		/// <summary>
		/// OpenContext runs here, so all event wiring happens when the controller is awakened,
		/// before WindowDidLoad.
		/// </summary>
		public override void AwakeFromNib()
		{
			base.AwakeFromNib();
			OpenContext();
		}

		/// <summary>
		/// Write-only. The label is set inside a DeleteBitmap callback, and any exception from the
		/// assignment is swallowed.
		/// </summary>
		public string ToggleVector {
			set {
				SelectionTable.DeleteBitmap(() =>
				{
					try
					{
						lblVersion.StringValue = value;
					}
					catch
					{
					}
				});
			}
		}

		public WindowOptions EnablePartition {
			get { return ((PackageEditor)previewView).generatorID; }
			set { ((PackageEditor)previewView).generatorID = value; }
		}

		/// <summary>
		/// Creates SdkActions, the loading controller and the tile board, then subscribes to the
		/// menu, the buttons, the password field and the intro buttons. Running it twice would add
		/// every handler a second time.
		/// </summary>
		public void OpenContext()
		{
			// The title is hidden only when the window answers to the selector, so the call is
			// skipped where the property is unavailable.
			if (BuildSymbol.RespondsToSelector(new Selector(MemoryDesigner.PublishResource(137235))))
				BuildSymbol.TitleVisibility = NSWindowTitleVisibility.Hidden;

			SdkActions = new PageInfo();
			BuildSymbol.DidResize += RemoveAspect;

			// Five welcome rows (image, title, detail) plus the privacy control are handed to
			// activeWindow in display order.
			activeWindow.DeleteBitmap(new List<(NSImageView, NSTextField, DockingPaneLayout)> {
				(welcomeImage1, welcomePickTitle, welcomePickDetail),
				(welcomeImage2, welcomePlusTitle, welcomePlusDetail),
				(welcomeImage3, welcomeConnectTitle, welcomeConnectDetail),
				(welcomeImage4, welcomeUpgradeTitle, welcomeUpgradeDetail),
				(welcomeImage5, welcomeScreenTimeTitle, welcomeScreenTimeDetail)
			}, welcomePrivacy);

			logInstance = new ReferenceResolver();
			loadingScreenView.AddSubview(logInstance.View);
			DeploymentTree.IncreaseFile(logInstance.View, loadingScreenView);

			dataList = new TileBoard();
			backupDetailsView.AddSubview(dataList.GenerateComponent);
			DeploymentTree.IncreaseFile(dataList.GenerateComponent, backupDetailsView);

			var packageEditorView = (previewView as PackageEditor).outputEnabled;
			var processView = extractView.View;
			var emulatorView = (expertMode as EmulatorContext).RebuildBuilder;
			var resolverView = valuesLength.UpdateMethod;
			// The main menu's outlets are connected once its controller's nib is loaded.
			var mainMenuView = MainMenuController.View;
			(backupMenu as BitmapStack).UpdateMethod = menuBackups;

			currentId = new AspectAttribute();

			previousPath.AddDomain();
			// Pane changes reported by SdkActions drive the toolbar and licence titles through
			// ShowAddin.
			SdkActions.urlInitialized += ShowAddin;

			childId.AddDomain();

			// Several requests have two handlers. Multicast delegates run in subscription order,
			// so About first raises childOutput and then RemoveOptions, and View License calls
			// SdkActions.QuoteBookmark before BatchBuildPackage.
			MainMenuController.EditPlistRequested += ResolveMenuItem;
			MainMenuController.RecoverPinRequested += RegisterDirectory;
			MainMenuController.ResetPinRequested += EnableMemory;
			MainMenuController.AboutRequested += AllocateActivator;
			MainMenuController.PreferencesRequested += DisposeMenu;
			MainMenuController.ContactSupportRequested += EnableFile;
			MainMenuController.OnlineHelpRequested += FindVector;
			MainMenuController.SpecialistDataServicesRequested += FindView;
			MainMenuController.ViewLicenseRequested += SdkActions.QuoteBookmark;
			MainMenuController.AboutRequested += () => RemoveOptions();
			MainMenuController.ContactSupportRequested += () => EnableStore();
			MainMenuController.OnlineHelpRequested += () => SplitQueue();
			MainMenuController.RateUsRequested += () => SaveAction();
			MainMenuController.ViewLicenseRequested += () => BatchBuildPackage();
			MainMenuController.EditPlistRequested += () => EditForm();
			MainMenuController.PreferencesRequested += () => ReplaceConfig();

			btnPurchase.Activated += AllocatePartition;
			btnLicenseActivate.Activated += UnregisterAction;
			btnNeedHelp.Activated += BuildStub;
			btnPassword.Activated += BtnPassword_Activated;

			((NSTextField)txtPassword).DoCommandBySelector += ExitStore;

			lowerTextPassword.UncheckEditor(ActivityProvider.UpdateFunction(false, true, true, MemoryDesigner.PublishResource(774)) + MemoryDesigner.PublishResource(137274), true, null);

			// If the message equals one fixed resource string, a call is posted through
			// EditorOptions.ThreadHandler. Any other message goes to
			// DeviceToken.alh.ToggleRegistry.
			lowerTextPassword.managerAvailable += (message) =>
			{
				if (message == MemoryDesigner.PublishResource(137891))
					EditorOptions.ThreadHandler.DisposeOutline(() => ControlDictionary.QuoteBookmark(MemoryDesigner.PublishResource(137922) + AssistantType.versionSet));
				else
					DeviceToken.alh.ToggleRegistry();
			};

			mockIntroShowMe.Activated += IncreaseAddin;
			mockIntroNotNow.Activated += SortXmlFile;
			addDataSelect.Activated += AddDataSelect_Activated;
		}

		/// <summary>
		/// Acts on the title of the selected popup item. Titles that match neither resource string
		/// do nothing; item 0's title may have been replaced in WindowDidLoad.
		/// </summary>
		void AddDataSelect_Activated(object sender, EventArgs e)
		{
			string actionTitle = (sender as NSPopUpButton).SelectedItem.Title;

			if (actionTitle == MemoryDesigner.PublishResource(137662))
			{
				DeviceToken.ald.CloseComponent();
				return;
			}

			if (actionTitle == MemoryDesigner.PublishResource(137729))
			{
				CommandDesigner.userDataHandle.SaveStore(() => { });
			}
		}
		/// <summary>
		/// The 52x52 image is loaded before the block is queued. The block then clears the
		/// right-hand view, picks the child view for the level, and shows the title-bar image and
		/// line only when an image was found. A null testString gives an empty title.
		/// </summary>
		public void QuoteVector(TextFileList level, string backupName, string testString)
		{
			NSImage backupImage = backupName != null ? BackupSimpleTool.NativeToolbox.IncreaseFile(backupName, new CGSize(52f, 52f)) : null;

			BeginInvokeOnMainThread(() =>
			{
				foreach (var i in this.RHSView.Subviews)
					i.RemoveFromSuperview();

				NSView toAdd = null;

				switch (level)
				{
					case TextFileList.managerAvailable:
						toAdd = this.valuesLength.UpdateMethod;
						break;
					case TextFileList.idHandle:
						toAdd = ((EmulatorContext)this.expertMode).RebuildBuilder;
						break;
					case TextFileList.outputEnabled:
						toAdd = this.previousFont.UncheckEditor;
						break;
					case TextFileList.userDataHandle:
						toAdd = this.extractView.View;
						break;
					case TextFileList.childOutput:
						toAdd = ((PackageEditor)this.previewView).outputEnabled;
						break;
					case TextFileList.urlInitialized:
						toAdd = ((ComponentList)this.deviceTextView).TestBuilder;
						break;
				}

				RHSTitleBarText.StringValue = (testString == null ? "" : testString);

				if (backupImage == null)
				{
					RHSTitleBarLine.Hidden = RHSTitleBarImage.Hidden = true;
				}
				else
				{
					RHSTitleBarLine.Hidden = RHSTitleBarImage.Hidden = false;
					RHSTitleBarImage.Image = backupImage;
				}

				RHSView.AddSubview(toAdd);
				DeploymentTree.IncreaseFile(toAdd, RHSView);
			});

		}

		#region Emulator delegates

		public void UnregisterOutline()
		{
			idHandle();
		}
		/// <summary>
		/// Returning false leaves the command to the text view's normal handling. A single selector
		/// name also submits the password.
		/// </summary>
		public bool ExitStore(NSControl control, NSTextView textView, Selector commandSelector)
		{
			if (commandSelector.Name == MemoryDesigner.PublishResource(137766))
			{
				CheckTextPassword();
			}
			return false;
		}
		#endregion


		/// <summary>
		/// Casts the base window, so the window must be an ActivatorHelper or every use throws
		/// InvalidCastException.
		/// </summary>
		public ActivatorHelper BuildSymbol
		{
			get { return (ActivatorHelper)base.Window; }
		}

		SelectionSite pathCollection;

		public SelectionSite MainMenuController
		{
			get { return pathCollection; }
			set { pathCollection = value; }
		}

		PluginInvoker lastContainer;

		public PluginInvoker expertMode
		{
			get { return lastContainer; }
			private set { lastContainer = value; }
		}

		TextFile dataAvailable;

		public TextFile backupMenu
		{
			get { return dataAvailable; }
			private set { dataAvailable = value; }
		}

		QueueType lastTimer;

		public QueueType icloud2FAChallenge
		{
			get { return lastTimer; }
			private set { lastTimer = value; }
		}

		BitmapLayout activeWindow;

		public MenuItemCollection ConnectContext
		{
			get { return activeWindow; }
		}

		/// <summary>
		/// The result is non-null only if DeleteBitmap runs the callback before it returns, because
		/// the local is assigned inside the callback.
		/// </summary>
		public ConditionInvoker GenerateCommand
		{
			get
			{
				FunctionService localProjectManager = null;

				SelectionTable.DeleteBitmap(() =>
				{
					localProjectManager = new FunctionService();
				});

				return localProjectManager;
			}
		}

		public SolutionStack FindBookmark
		{
			get { return SdkActions; }
		}

		NodeHelper pathToken;

		public NodeHelper deviceTextView
		{
			get { return pathToken; }
			private set { pathToken = value; }
		}

		OverviewTabController firstOutput;

		public OverviewTabController extractView
		{
			get { return firstOutput; }
			private set { firstOutput = value; }
		}

		XmlFileSet logMap;

		public XmlFileSet previewView
		{
			get { return logMap; }
			private set { logMap = value; }
		}

		/// <summary>
		/// True starts the loading spinner and shows its label; false stops it and hides the label.
		/// </summary>
		public bool CloneAssistant {
			set {
				SelectionTable.DeleteBitmap(() =>
				{
					if (value) {
						loadingIcon.StartAnimation (this);
						loadingLabel.Hidden = false;
					} else {
						loadingIcon.StopAnimation (this);
						loadingLabel.Hidden = true;
					}
				});
			}
		}

		/// <summary>
		/// False hides the ExtractMenu group; true shows it.
		/// </summary>
		public bool PublishEmulator {
			set {
				MainMenuController.HideMenuGroup(MainMenuController.ExtractMenu, !value);
			}
		}

		/// <summary>
		/// True disables the password button and field. False enables both and gives the field
		/// keyboard focus.
		/// </summary>
		public bool SaveDeployment {
			set {
				SelectionTable.DeleteBitmap(() =>
				{
					btnPassword.Enabled = !value;
					txtPassword.Enabled = !value;
					if (!value)
						((NSResponder)txtPassword).BecomeFirstResponder();
				});
			}
		}

		public string EnableAspect {
			set {
				SelectionTable.DeleteBitmap(() =>
				{
					lblPassword.StringValue = value;
				});
			}
		}

		public bool LoadComponent {
			set {
				SelectionTable.DeleteBitmap(() =>
				{
					btnPassword.StringValue = value ? MemoryDesigner.PublishResource(138075) : MemoryDesigner.PublishResource(138064);
				});
			}
		}

		public string IncreaseRegistry {
			set {
				SelectionTable.DeleteBitmap(() => { });
			}
		}

		/// <summary>
		/// The prefix and trimmed value are trimmed again, so an empty value leaves only the
		/// prefix. The toolbar item is then pinned to the text's intrinsic size. A null value
		/// throws inside the try and leaves the title unchanged.
		/// </summary>
		public string SaveDisk {
			set {
				SelectionTable.DeleteBitmap(() =>
				{
					try
					{
						tbTitleText.StringValue = (MemoryDesigner.PublishResource(138090) + value.Trim()).Trim();
						tbTitle.MinSize = tbTitle.MaxSize = tbTitleText.IntrinsicContentSize;
					}
					catch
					{
					}
				});
			}
		}

		public string ResolveImage {
			set {
				SelectionTable.DeleteBitmap(() => { });
			}
		}
        public bool showPurchase
		{
			get { return isFindCmdEnable; }
			set { isFindCmdEnable = value; }
		}
		public bool DeleteDomain {
			set { MainMenuController.RecoverPinEnabled = value; }
		}
		public bool JoinDrive {
			set { MainMenuController.ResetPinEnabled = value; }
		}
		public bool IncreasePlugin {
			set { MainMenuController.HideMenuGroup(MainMenuController.FileMenu, !value); }
		}

		NetworkLayout backupMenuIcon;

		public NetworkLayout FreeEmulator {
			set { backupMenuIcon = value; }
		}

		readonly LineResolver buildStore = new LineResolver();

		public StubLayout<OptionsSerializer> BuildStore {
			get { return buildStore; }
		}

		public string ShowConfig {
			set { IncreaseRegistry = value; }
		}

		public string UncheckNetwork {
			set { ResolveImage = value; }
		}

		DeviceStack currentWindowStub;

		/// <summary>
		/// The getter returns the state last applied by TestConnection; the setter goes through
		/// childId rather than assigning it directly.
		/// </summary>
		public DeviceStack SplitStore
		{
			get { return currentWindowStub; }
			set { childId.DeleteBitmap(value); }
		}

		/// <summary>
		/// True while the loading screen holds state changes; TestConnection then only records the
		/// requested state in configuredBitmapCache.
		/// </summary>
		bool remoteCInputCache;
		DeviceStack configuredBitmapCache;
		object bindableSyncRoot = new object();

		/// <summary>
		/// Starts the hold. It records the current state as the one to restore, then shows the
		/// connect panel with the loading screen and disables the menus.
		/// </summary>
		void BackupsCache()
		{
			lock (bindableSyncRoot)
			{
				remoteCInputCache = true;
				configuredBitmapCache = currentWindowStub;
				UpdateDrive();
			}
		}
		/// <summary>
		/// Ends the hold and applies whichever state was requested last. Monitor locks are
		/// re-entrant, so calling TestConnection inside this lock does not deadlock.
		/// </summary>
		void ValidateCache()
		{
			lock (bindableSyncRoot)
			{
				remoteCInputCache = false;
				TestConnection(configuredBitmapCache);
			}
		}

		/// <summary>
		/// Always records the request, but returns early while held. For example, with the hold on,
		/// TestConnection(childOutput) only stores childOutput; ValidateCache later calls
		/// TestConnection again and RemoveXmlBrowser runs. Values outside the five cases change
		/// currentWindowStub but no panels.
		/// </summary>
		public void TestConnection(DeviceStack newMenu)
		{
			lock (bindableSyncRoot)
			{
				configuredBitmapCache = newMenu;
				if (remoteCInputCache)
					return;

				currentWindowStub = newMenu;

				switch (newMenu)
				{
					case (DeviceStack.userDataHandle):
						DisplayFile();
						break;
					case (DeviceStack.childOutput):
						RemoveXmlBrowser();
						break;
					case (DeviceStack.idHandle):
						XmlReduce();
						break;
					case (DeviceStack.managerAvailable):
						DownloadInspector();
						break;
					case (DeviceStack.urlInitialized):
						FindSetup();
						break;
				}
			}
		}

		public void ExitBitmap(bool newPrime) { ;}

		/// <summary>
		/// True starts the loading screen at progress 0, sets its message if one is given, and
		/// begins the hold. False releases the hold first, so the pending state is applied, and
		/// then stops the loading controller.
		/// </summary>
		public void SaveNetwork(bool zoomIn, string renderMenuName = null)
		{
			SelectionTable.DeleteBitmap(() =>
			{
				if (zoomIn)
				{
					DisconnectMenu(true, 0f, true);
					if (renderMenuName != null)
						DisconnectMenu(renderMenuName);
					BackupsCache();
				}
				else
				{
					ValidateCache();
					DisconnectMenu(false, 0f, true);
				}
			});
		}
		public StoreSet SelectDisk()
		{
			fontAvailable.ListCondition();
			return fontAvailable;
		}

		/// <summary>
		/// When zoomIn is true, width is used as the progress value; when it is false, width and
		/// openImmediately are ignored and the controller is stopped.
		/// </summary>
		public void DisconnectMenu(bool zoomIn, float width, bool openImmediately)
		{
			if (zoomIn)
			{
				SelectionTable.DeleteBitmap(() =>
				{
					logInstance.Start(openImmediately);
					logInstance.Progress = width;
				});
				return;
			}

			SelectionTable.DeleteBitmap(() => logInstance.Stop());
		}

		public void DisconnectMenu(string newTitle)
		{
			SelectionTable.DeleteBitmap(() =>
			{
				logInstance.Message = newTitle == null ? "" : newTitle;
			});
		}

		void LoadMenuItem(DetailsVM data)
		{ dataList.OpenPlugin = data; }

		public void AllocateEditor(DetailsVM data)
		{ previousPath.UncheckEditor(data); previousFont.AddDomain(data); }

		/// <summary>
		/// Finds the item by reference and removes it by index. If the record says present but no
		/// toolbar entry matches, nothing is removed and the record stays true.
		/// </summary>
		void RebuildPage(NSToolbarItem item)
		{
			if (!toolbarStatusNotRemoved.ContainsKey(item))
				toolbarStatusNotRemoved.Add(item, this.BuildSymbol.Toolbar.Items.Contains(item));

			if (toolbarStatusNotRemoved[item])
				for (int i = 0; i < BuildSymbol.Toolbar.Items.Length; i++)
					if (BuildSymbol.Toolbar.Items[i] == item)
					{
						BuildSymbol.Toolbar.RemoveItem(i);
						toolbarStatusNotRemoved[item] = false;
						return;
					}
		}
		/// <summary>
		/// Inserts by identifier at startIndex only when the record says the item is absent, then
		/// marks it present.
		/// </summary>
		void InsertProcess(NSToolbarItem item, int startIndex)
		{
			if (!toolbarStatusNotRemoved.ContainsKey(item))
				toolbarStatusNotRemoved.Add(item, BuildSymbol.Toolbar.Items.Contains(item));
			if (!toolbarStatusNotRemoved[item])
			{
				BuildSymbol.Toolbar.InsertItem(item.Identifier, startIndex);
				toolbarStatusNotRemoved[item] = true;
			}
		}

		/// <summary>
		/// The width threshold is 1075 while the urlInitialized pane is active and 924 otherwise.
		/// For example, a width of 1000 removes the nav margin (and the purchase spacer if the flag
		/// is set) on that pane, but inserts the margin at index 0 on any other pane.
		/// </summary>
		void UpdateLine()
		{
			var frame = BuildSymbol.Frame;
			nfloat prefWidth = frame.Width;

			if (prefWidth < (this.propStoreDisposed == ToolboxStack.urlInitialized ? 1075 : 924))
			{
				RebuildPage(tbNavMargin);
				if (isFindCmdEnable)
					RebuildPage(tbPurchaseReflect);
			}
			else
				InsertProcess(tbNavMargin, 0);
		}
		/// <summary>
		/// Purchase items appear when the flag or forceShow is set: tbPurchase goes before the last
		/// item and the spacer goes at index 2. UpdateLine runs afterwards, so a narrow window can
		/// remove the spacer again.
		/// </summary>
		void CopyFunction(bool forceShow = false)
		{
			if (isFindCmdEnable || forceShow)
			{
				InsertProcess(tbPurchase, this.BuildSymbol.Toolbar.Items.Length - 1);
				InsertProcess(tbPurchaseReflect, 2);
			}
			else
			{
				RebuildPage(tbPurchase);
				RebuildPage(tbPurchaseReflect);
			}

			UpdateLine();
		}

		/// <summary>
		/// A repeat of the current pane is ignored. Panes other than the two handled ones are only
		/// recorded.
		/// </summary>
		void ShowAddin(ToolboxStack pane)
		{
			if (propStoreDisposed != null && propStoreDisposed == pane)
				return;

			switch (pane)
			{
				case ToolboxStack.urlInitialized:
					SelectionTable.DeleteBitmap(ShowControl);
					break;
				case ToolboxStack.userDataHandle:
					SelectionTable.DeleteBitmap(SearchCommand);
					break;
			}

			propStoreDisposed = pane;
		}

		/// <summary>
		/// Loading layout: the connect panel plus the running loading screen, with both menu flags
		/// off.
		/// </summary>
		void UpdateDrive()
		{
			ExtractEditor(new List<RegistryProvider> { RegistryProvider.Connect, RegistryProvider.Navigation });
			RebuildDrive();
			DetachStub();
		}
		/// <summary>
		/// Each state method first hides and stops the loading controller, then shows its own
		/// panels and sets the menu flags.
		/// </summary>
		void DisplayFile()
		{
			ModalRegistry();
			ExtractEditor(new List<RegistryProvider> { RegistryProvider.Connect, RegistryProvider.Loading, RegistryProvider.Navigation });
			txtPassword.StringValue = "";
			PrintSelection();
		}
		void RemoveXmlBrowser()
		{
			ModalRegistry();
			ExtractEditor(new List<RegistryProvider> { RegistryProvider.Connect, RegistryProvider.Password, RegistryProvider.Navigation });
			txtPassword.StringValue = "";
			PrintSelection();
			txtPassword.BecomeFirstResponder();
		}
		void XmlReduce()
		{
			ModalRegistry();
			ExtractEditor(new List<RegistryProvider> { RegistryProvider.Connect, RegistryProvider.Details, RegistryProvider.Navigation });
			ConnectToolbar();
			OrderPane();
		}
		void DownloadInspector()
		{
			ModalRegistry();
			ExtractEditor(new List<RegistryProvider> { RegistryProvider.Intro, RegistryProvider.Navigation });
			PrintSelection();
		}
		void FindSetup()
		{
			ModalRegistry();
			ExtractEditor(new List<RegistryProvider> { RegistryProvider.Welcome });
			PrintSelection();
		}
		void ModalRegistry()
		{
			logInstance.Stop();
			logInstance.IsHidden = true;
		}
		void RebuildDrive() { loadingScreenView.Hidden = false; logInstance.IsHidden = false; logInstance.Start(true); }
		/// <summary>
		/// Each panel is hidden unless its value is listed. Details controls the right-hand view
		/// and its title bar together, and Loading also drives the spinner.
		/// </summary>
		void ExtractEditor(List<RegistryProvider> enums)
		{
			backupDetailsView.Hidden = !enums.Contains(RegistryProvider.Connect);
			RHSView.Hidden = RHSTitleBar.Hidden = !enums.Contains(RegistryProvider.Details);
			welcomeView.Hidden = !enums.Contains(RegistryProvider.Welcome);
			loadingView.Hidden = !enums.Contains(RegistryProvider.Loading);
			ExtractEditor(enums.Contains(RegistryProvider.Loading));

			pnlPassword.Hidden = !enums.Contains(RegistryProvider.Password);

			mockIntroView.Hidden = !enums.Contains(RegistryProvider.Intro);
		}
		bool loadingViewIsSpinning = false;
		/// <summary>
		/// Keeps the last requested spinner state, so repeated calls with the same value neither
		/// start nor stop it again.
		/// </summary>
		void ExtractEditor(bool loadingViewShown)
		{
			if (loadingViewShown == loadingViewIsSpinning) return;

			loadingViewIsSpinning = loadingViewShown;

			if (loadingViewIsSpinning)
				loadingViewSpinner.StartAnimation(this);
			else
				loadingViewSpinner.StopAnimation(this);
		}
		/// <summary>
		/// When menuBackups.NavigateDisk is set, the loading controller is shown stopped, at
		/// progress 0, with a fixed message.
		/// </summary>
		void OrderPane()
		{
			if (menuBackups.NavigateDisk)
			{
				logInstance.IsHidden = false;
				logInstance.Message = MemoryDesigner.PublishResource(137795);
				logInstance.Progress = 0;
				logInstance.Stop();
			}
		}
		/// <summary>
		/// Both menu flags off; ConnectToolbar turns both on, and PrintSelection disables the main
		/// menus but sets the backup menu flag.
		/// </summary>
		void DetachStub()
		{
			MainMenuController.MenusEnabled = backupMenu.UncheckQueue = false;
		}
		void ConnectToolbar()
		{
			MainMenuController.MenusEnabled = backupMenu.UncheckQueue = true;
		}
		void PrintSelection()
		{
			MainMenuController.MenusEnabled = false;
			backupMenu.UncheckQueue = true;
		}
		#region Pane1 Button Logic
		void BtnPassword_Activated(object sender, EventArgs e)
		{
			CheckTextPassword();
		}

		/// <summary>
		/// Both the password button and the text-field command path end here, raising
		/// optionsInitialized with the current text.
		/// </summary>
		void CheckTextPassword()
		{
			optionsInitialized(txtPassword.StringValue);
		}
		#endregion

		#region Nav Button Logic

		partial void AddLocationClicked(NSObject sender)
		{
			parentReason();
		}

		#endregion

		void SearchSelection(object sender, EventArgs e)
		{ topBarBorderBox.BorderColor = lineSet; }
		void DisposeCondition(object sender, EventArgs e)
		{ topBarBorderBox.BorderColor = containerCollection; }
		void RemoveAspect(object sender, EventArgs e)
		{ UpdateLine(); }
		void ResolveMenuItem() { rootAddress(); }
		void RegisterDirectory() { urlInitialized(); }
		void EnableMemory() { userDataHandle(); }
		void AllocateActivator() { childOutput(); }
		void DisposeMenu() { parentReason(); }
		void EnableFile() { idHandle(); }
		void FindVector() { managerAvailable(); }
		/// <summary>
		/// Reading the events inside the class yields their current delegate values, so handlers
		/// added to idHandle or userDataLength after this call are not seen by currentId.
		/// </summary>
		void FindView()
		{
			currentId.outputPosition = idHandle;
			currentId.idID = userDataLength;
			currentId.QuoteNode();
		}
		void AllocatePartition(object sender, EventArgs e) { SdkActions.DeleteBitmap(); }
		void UnregisterAction(object sender, EventArgs e) { SdkActions.QuoteBookmark(); }
		void BuildStub(object sender, EventArgs e) { SdkActions.AddDomain(); }
		void IncreaseAddin(object sender, EventArgs e) { queryHandle(); }
		void SortXmlFile(object sender, EventArgs e) { idToken(); }
		/// <summary>
		/// Handler for the userDataHandle pane: purchase items follow the flag. ShowControl below,
		/// for the urlInitialized pane, forces them visible and uses one resource for both titles.
		/// </summary>
		void SearchCommand()
		{
			CopyFunction();
			btnLicenseActivate.Title = MemoryDesigner.PublishResource(137830);
			MainMenuController.LicenseMenuTitle = MemoryDesigner.PublishResource(137845);
		}
		void ShowControl()
		{
			CopyFunction(true);
			btnLicenseActivate.Title = MemoryDesigner.PublishResource(1115);
			MainMenuController.LicenseMenuTitle = MemoryDesigner.PublishResource(1115);
		}

	}
}
