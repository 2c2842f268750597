using System;
using AppKit;
using Foundation;

namespace merged
{
	/// <summary>
	/// The application delegate (DriveQueue.variableHandle, DeviceToken.aku). There are no nib
	/// files: it makes the main window (StreamScope) and the program's window and view controllers
	/// in code and hands them out as the views that DeviceToken wires to their presenters
	/// (AddinLayout, the list of views of norbera.services.PluginOptions). EditMenuItem runs the
	/// application, which shows the main window and raises ReduceGroup once it has finished
	/// launching (the licence manager calls it again once its check is done: the main window comes
	/// to the front); RemoveSelection ends it. cat is the application context that the licence
	/// manager reads (NetworkToken), cau the UI services that EditorOptions is handed.
	/// </summary>
	public sealed class DialogContext : NSApplicationDelegate, AddinLayout
	{
		readonly StubManager registry;
		readonly StreamScope mainWindow;
		readonly NetworkToken context;

		/// <summary>
		/// Raised on the main thread once the application has finished launching and its main
		/// window is shown.
		/// </summary>
		public event Action ReduceGroup = delegate { };

		public event DirectoryLoader RemoveDomain = delegate { };

		public DialogContext(StubManager registry)
		{
			this.registry = registry;
			var mac = new MacPlatform(registry);
			platform = mac;
			cau = mac;
			mainWindow = new StreamScope();
			var permissions = new ConnectionFactory(mainWindow, EditorOptions.AppLongName);
			mainWindow.backupPermissionsView = permissions;
			backupPermissionsView = permissions;
			appView = mainWindow.valuesLength;
			uiFactory = new ConfigEventArgs();
			messageSheetView = new BackupSimpleTool.MessageSheetController(mainWindow);
			recoverRestrictionsPinView = new ViewManager(mainWindow);
			usbBackupView = new BackupSimpleTool.UsbBackupWindowController(mainWindow);
			usbPasswordView = new obnovex.ClientTree(mainWindow);
			preferencesView = new PelreVo.DuplicateFileFinder.MemoryResolver();
			aboutView = new BookmarkEditor();
			contactSupportView = new EditorLayout();
			backupExistsView = new PageStream();
			selectBackupVMView = new MemoryType();
			deviceBackupPasswordView = new ToolboxType();
			nagView = new BookmarkHelper();
			message = new SolutionToken(messageSheetView);
			viewLicenseView = new LicenseViewController();
			pathRenameView = new PathRenameController();
			plistEditorView = new PlistEditorController();
			enableECGView = new EnableEcgController();
			// The window holds no data views of its own: DeviceToken adds the program's (the expert
			// mode's tree, the coordinator and the backup views) to these.
			dataViews = new BookmarkSite[0];
			staticDataViews = new BookmarkSite[0];
			// The licence manager reports a paid licence through the first callback and none through
			// the second: the main window's purchase button hides or shows.
			context = new NetworkToken(action => InvokeOnMainThread(() => action()), NSApplication.SharedApplication, () => InvokeOnMainThread(() => mainWindow.showPurchase = false), () => InvokeOnMainThread(() => mainWindow.showPurchase = true));
		}

		public override void DidFinishLaunching(NSNotification notification)
		{
			mainWindow.ShowWindow(this);
			ReduceGroup();
		}

		/// <summary>
		/// Runs the application on this thread until it ends; when it already runs, brings the main
		/// window to the front.
		/// </summary>
		public void EditMenuItem()
		{
			var application = NSApplication.SharedApplication;
			if (application.Delegate == this)
			{
				mainWindow.Window.MakeKeyAndOrderFront(this);
				return;
			}
			application.Delegate = this;
			application.Run();
		}

		public void RemoveSelection()
		{
			NSApplication.SharedApplication.Terminate(this);
		}

		/// <summary>
		/// Runs the action on the main thread and waits for it.
		/// </summary>
		public void ToggleRegistry(Action p0)
		{
			InvokeOnMainThread(p0);
		}

		/// <summary>
		/// Queues the action on the main thread without waiting.
		/// </summary>
		public void BuildDisk(Action p0)
		{
			BeginInvokeOnMainThread(p0);
		}

		public EditorDictionary cat
		{
			get { return context; }
		}

		public Assistant cau
		{
			get; private set;
		}

		public RegistryScope threadHandler
		{
			get { return registry; }
		}

		public TemplateSerializer mainView
		{
			get { return mainWindow; }
		}

		public BuilderDesigner uiFactory { get; private set; }
		public DockingPaneList appView { get; private set; }
		public norbera.services.ReferenceStack nagView { get; private set; }
		public BookmarkList message { get; private set; }
		public DatabaseLoader messageSheetView { get; private set; }
		public FunctionOptions pathRenameView { get; private set; }
		public BookmarkSite[] dataViews { get; private set; }
		public BookmarkSite[] staticDataViews { get; private set; }
		public AddinOptions recoverRestrictionsPinView { get; private set; }
		public ResourceManager enableECGView { get; private set; }
		public XmlFileEditor usbBackupView { get; private set; }
		public BuilderEditor usbPasswordView { get; private set; }
		public SymbolScope backupPermissionsView { get; private set; }
		public LineInfo plistEditorView { get; private set; }
		public ServerTable preferencesView { get; private set; }
		public norbera.services.SelectionResolver aboutView { get; private set; }
		public BitmapToken viewLicenseView { get; private set; }
		public ConfigTable contactSupportView { get; private set; }
		public DriveDictionary backupExistsView { get; private set; }
		public MemoryProvider selectBackupVMView { get; private set; }
		public CommandSite deviceBackupPasswordView { get; private set; }
		public norbera.services.ServerSerializer platform { get; private set; }
	}
}
