/*
 * Drives a preferences window with General, Backups, iCloud and Advanced tabs, connected to
 * outlets from the "PreferencesWindowController" nib. A caller sets the public properties, lists
 * and the backup folder type, and the class writes them into the controls. When the user acts, the
 * class only raises one of its events and does not change settings itself. Every constructor runs
 * Initialize. AwakeFromNib then wires each tab once the outlets exist. Setters that touch controls
 * check the outlet for null and pass the update to SelectionTable.DeleteBitmap, so values set
 * before the nib loads are only stored and are pushed into the controls later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using merged;
using norbera.services;
using norbera.presenter;
using MemoryDesigner = merged.MemoryDesigner;

namespace PelreVo.DuplicateFileFinder
{
	[Register ("PreferencesWindowController")]
	public sealed partial class MemoryResolver : PackageOptions, ServerTable
	{
		/// <summary>
		/// Each event is raised by exactly one handler below. For example, timerID is raised when
		/// the locations table delegate reports an add, and containerToken carries the removed
		/// location string.
		/// </summary>
		public event FunctionAttribute timerID;
		public event FunctionAttribute queryLength;
		public event FunctionAttribute idLength;
		public event Action<string> containerToken;
		public event Action<string> firstAddress;
		public event Action<bool> variable;
		public event Action<bool> currentSession;
		public event Action categoryCollection;
		public event Action<bool> cancelSet;
		public event Action<bool> reasonCount;
		public event Action<string> fontCollection;
		public event Action<string> sessionPosition;
		public event Action<string> idPosition;
		public event FunctionAttribute keywordsMap;
		public event FunctionAttribute versionHeader;
		public event FunctionAttribute handlerCollection;
		public event FunctionAttribute colorID;

		/// <summary>
		/// Backing fields for the four checkbox properties; the private getters read these values
		/// back when a toggle is handled.
		/// </summary>
		private bool hideDatabase;
		private bool publishSolution;
		private bool quoteFunction;
		private bool listProcess;
		private string[] locations;
		private string[] accounts;
		/// <summary>
		/// Compared against default(StreamResolver) to choose between the two layouts of the backup
		/// folder row.
		/// </summary>
		private StreamResolver backupFolderType;

		#region Constructors

		// Called when created from unmanaged code
		public MemoryResolver (IntPtr handle) : base (handle)
		{
			// All three construction paths call Initialize, so iCloudLoginView and
			// iCloudChallengeView exist whichever way the controller is created.
			Initialize ();
		}
		
		// Called when created directly from a XIB file
		[Export ("initWithCoder:")]
		public MemoryResolver (NSCoder coder) : base (coder)
		{
			Initialize ();
		}
		
		// Call to load from the XIB/NIB file
		public MemoryResolver () : base ("PreferencesWindowController")
		{
			Initialize ();
		}
		
		// Shared initialization code
		void Initialize ()
		{
			// The same FunctionService instance is passed to DriveScope, so both exposed views
			// share it.
			iCloudLoginView = new FunctionService ();
			iCloudChallengeView = new DriveScope (iCloudLoginView);
		}
		#endregion

		public override void AwakeFromNib()
		{
			// The tab setup runs after base.AwakeFromNib because it reads and subscribes to
			// outlets, which are only connected at this point.
			base.AwakeFromNib();
			InitializeGeneralTab ();
			InitializeBackupsTab ();
			InitializeICloudTab ();
			InitializeAdvancedTab ();
		}

		/// <summary>
		/// Clears the combo box and adds one entry per string, selecting any entry equal to title.
		/// If the same string appears twice, each match is selected in turn, so the last one stays
		/// selected. The change handler is attached after filling, and each call adds another
		/// subscription.
		/// </summary>
		private void FillComboBox (AppKit.NSComboBox view, string title, IEnumerable<string> strings, EventHandler onChange)
		{
			view.RemoveAll ();
			foreach (var s in strings) {
				var option = new Foundation.NSString (s);
				view.Add (option);
				if (s == title) {
					view.Select (option);
				}
			}
			view.Activated += onChange;
		}

		private void InitializeGeneralTab ()
		{
			// The forensic state is read from AssemblyConverter.CleanConnection rather than from a
			// value set by the caller.
			HideDatabase = AssemblyConverter.CleanConnection ();
			forensicToggle.Activated += ToggleForensicMode;
			// Assigning each property to itself runs its setter again, so a value stored before
			// the outlets existed is now shown in its checkbox.
			PublishSolution = PublishSolution;
			QuoteFunction = QuoteFunction;
			showSampleData.Activated += ToggleShowSampleData;
			recoverDeleted.Activated += ToggleRecoverDeleted;
			ListProcess = ListProcess;
			extractMediaInFolders.Activated += ToggleExtractMediaInFolders;
			// The current selection and the available options come from the caller-set properties,
			// so those must be assigned before the nib loads.
			FillComboBox (comoboAppointments, AppointmentExtractionType, AvailableAppointmentExtractionTypes, OnAppointmentsTypeChanged);
			FillComboBox (comoboMessages, MessagesExtractionType, AvailableMessagesExtractionTypes, OnMessagesTypeChanged);
			FillComboBox (comoboLocation, LocationExtractionType, AvailableLocationExtractionTypes, OnLocationTypeChanged);
		}

		private void InitializeBackupsTab ()
		{
			// Both tables use the same BitmapTable plus BookmarkQueue setup; the final constructor
			// argument is false here and true for the accounts table.
			tblLocations.DataSource = new BitmapTable ();
			tblLocations.Delegate = new BookmarkQueue (tblLocations, btnAddLocation, btnRemoveLocation, false);
			(tblLocations.Delegate as BookmarkQueue).urlInitialized += OnAddLocation;
			(tblLocations.Delegate as BookmarkQueue).userDataHandle += OnLocationRemoved;
			iTunesBUChangeBtn.Activated += OnChangeBackupFolder;
			// Fills the folder row now, because a backup folder type set earlier through
			// NavigateProject found no outlet and returned early.
			UpdateBackupFolderView ();
			BackupsTopLink.AddDomain (MemoryDesigner.PublishResource (140081), null, false, NSTextAlignment.Left);
			BackupsHowToBackup.AddDomain (MemoryDesigner.PublishResource (140279), null, false, NSTextAlignment.Left);
			// All three backup link views share one handler, which tells the links apart by their
			// text.
			BackupsTopLink.userDataHandle += OnBackupsLinkClicked;
			BackupsDefaultFolderLink.userDataHandle += OnBackupsLinkClicked;
			BackupsHowToBackup.userDataHandle += OnBackupsLinkClicked;
		}

		private void InitializeICloudTab ()
		{
			tblAccounts.DataSource = new BitmapTable ();
			tblAccounts.Delegate = new BookmarkQueue (tblAccounts, btnAddAccount, btnRemoveAccount, true);
			(tblAccounts.Delegate as BookmarkQueue).urlInitialized += OnAddAccount;
			(tblAccounts.Delegate as BookmarkQueue).userDataHandle += OnAccountRemoved;
			iCloudText.AddDomain (MemoryDesigner.PublishResource (140477), null, false, NSTextAlignment.Left);
			iCloudText.userDataHandle += OnICloudLinkClicked;
		}

		private void InitializeAdvancedTab ()
		{
			btnAddCliToPath.Activated += OnAddCliToPath;
			RictlDocs.AddDomain (MemoryDesigner.PublishResource (140609), null, false, NSTextAlignment.Left);
			RictlDocs.userDataHandle += OnCliDocsLinkClicked;
		}

		private void OnBackupsLinkClicked (string link)
		{
			// The comparison and the event are wrapped in a ContextEventArgs handed to
			// DisposeOutline instead of running inline. A link matching neither resource string
			// raises nothing.
			DeviceToken.aku.threadHandler.DisposeOutline (new ContextEventArgs (() => {
				if (link == MemoryDesigner.PublishResource (140997)) {
					queryLength ();
				} else if (link == MemoryDesigner.PublishResource (141050)) {
					keywordsMap ();
				}
			}));
		}

		private void UpdateBackupFolderView ()
		{
			// NavigateProject can call this before the nib is loaded; in that case nothing is
			// shown until InitializeBackupsTab calls it again.
			if (iTunesFolderField == null) {
				return;
			}
			// A null backup directory is shown as an empty field.
			iTunesFolderField.StringValue = iTunesBackupDirectory ?? "";
			var constraints = new List<NSLayoutConstraint> (iTunesFolderField.Constraints);
			// With the default folder type, every height constraint on the folder field is set to
			// 0, which collapses the field. Any other type sets the height to 22 and uses the
			// other button title and link text.
			if (backupFolderType == default (StreamResolver)) {
				iTunesBUChangeBtn.Title = DeviceToken.Platform.FreeDevice (MemoryDesigner.PublishResource (140823));
				BackupsDefaultFolderLink.AddDomain (DeviceToken.Platform.FreeDevice (MemoryDesigner.PublishResource (140836)), null, false, NSTextAlignment.Left);
				constraints.FindAll (c => c.FirstAttribute == NSLayoutAttribute.Height).ForEach (c => c.Constant = 0);
			} else {
				iTunesBUChangeBtn.Title = DeviceToken.Platform.FreeDevice (MemoryDesigner.PublishResource (140893));
				BackupsDefaultFolderLink.AddDomain (DeviceToken.Platform.FreeDevice (MemoryDesigner.PublishResource (140906)), null, false, NSTextAlignment.Left);
				constraints.FindAll (c => c.FirstAttribute == NSLayoutAttribute.Height).ForEach (c => c.Constant = 22);
			}
		}

		public void SearchTextFile (AssemblyType tab)
		{
			// Rewrites the window title to itself, selects the tab, then reassigns locations and
			// accounts through their setters so that both tables reload before QuoteNode runs.
			SelectionTable.DeleteBitmap (() => {
				UnregisterMenu.Title = UnregisterMenu.Title;
				DisableAspect (tab);
				BuildComponent = locations;
				LoadVector = accounts;
				QuoteNode ();
			});
		}

		public void Close()
		{
			// Closing goes through the same DeleteBitmap path as the other UI updates.
			SelectionTable.DeleteBitmap (new Action(CloseDevice));
		}

		public bool HideDatabase {
			private get { return hideDatabase; }
			set {
				hideDatabase = value;
				// The field is updated at once, but the checkbox state is set inside the deferred
				// action and only if the outlet exists.
				SelectionTable.DeleteBitmap (() => {
					if (forensicToggle != null) {
						forensicToggle.State = value ? NSCellStateValue.On : NSCellStateValue.Off;
					}
				});
			}
		}

		private void ToggleForensicMode (object sender, EventArgs e)
		{
			// Unlike the other toggles, this one flips its own stored value first and then raises
			// cancelSet with the new state.
			HideDatabase = !HideDatabase;
			cancelSet (HideDatabase);
		}

		public bool PublishSolution {
			private get { return publishSolution; }
			set {
				publishSolution = value;
				SelectionTable.DeleteBitmap (() => {
					if (showSampleData != null) {
						showSampleData.State = value ? NSCellStateValue.On : NSCellStateValue.Off;
					}
				});
			}
		}

		public bool QuoteFunction {
			private get { return quoteFunction; }
			set {
				quoteFunction = value;
				SelectionTable.DeleteBitmap (() => {
					if (recoverDeleted != null) {
						recoverDeleted.State = value ? NSCellStateValue.On : NSCellStateValue.Off;
					}
				});
			}
		}

		private void ToggleShowSampleData (object sender, EventArgs e)
		{
			// The stored value is left unchanged here; the negated value is only reported through
			// the event, and the checkbox field changes only when someone assigns PublishSolution.
			variable (!PublishSolution);
		}

		private void ToggleRecoverDeleted (object sender, EventArgs e)
		{
			// Same pattern as ToggleShowSampleData: the negated state is raised and quoteFunction
			// stays unchanged.
			currentSession (!QuoteFunction);
		}

		public bool ListProcess {
			private get { return listProcess; }
			set {
				listProcess = value;
				SelectionTable.DeleteBitmap (() => {
					if (extractMediaInFolders != null) {
						extractMediaInFolders.State = value ? NSCellStateValue.On : NSCellStateValue.Off;
					}
				});
			}
		}

		private void ToggleExtractMediaInFolders (object sender, EventArgs e)
		{
			// Reports the negated ListProcess value without storing it.
			reasonCount (!ListProcess);
		}

		public void DisableAspect (AssemblyType tab)
		{
			// The index serves both as the toolbar item identifier, written as its decimal string,
			// and as the tab position. For example, BackupsClicked gives 1, so the item "1" and
			// tab 1 are selected.
			nint index = GenerateClient (tab);
			toolbarPreferences.SelectedItemIdentifier = index.ToString ();
			tabPanels.SelectAt (index);
			// Only the first tab, and only when the current locale identifier starts with a
			// particular resource string, widens the window to 650 points, with animation.
			if (index == 0) {
				if (NSLocale.AutoUpdatingCurrentLocale.LocaleIdentifier.StartsWith (MemoryDesigner.PublishResource (140957))) {
					CGRect frame = UnregisterMenu.Frame;
					frame.Width = 650;
					UnregisterMenu.SetFrame (frame, true);
				}
			}
		}

		public nint GenerateClient (AssemblyType tab)
		{
			// Any tab value not listed here, such as the urlInitialized value sent by
			// GeneralClicked, maps to index 0.
			switch (tab) {
			case AssemblyType.userDataHandle:
				return 1;
			case AssemblyType.childOutput:
				return 2;
			case AssemblyType.idHandle:
				return 3;
			default:
				return 0;
			}
		}

		public StreamList UnregisterMenu {
			get {
				// A plain cast of Window, so it assumes the nib's window is a StreamList.
				return (StreamList)Window;
			}
		}

		public QueueType iCloudChallengeView { get; private set; }

		public ConditionInvoker iCloudLoginView { get; private set; }

		/// <summary>
		/// The table reload happens only when the outlet exists; a value set earlier is shown once
		/// SearchTextFile reassigns it.
		/// </summary>
		public string[] BuildComponent {
			get { return locations; }
			set {
				locations = value;
				if (tblLocations != null) {
					SelectionTable.DeleteBitmap (new Action(ReloadLocations));
				}
			}
		}

		public string[] LoadVector {
			get { return accounts; }
			set {
				accounts = value;
				if (tblAccounts != null) {
					SelectionTable.DeleteBitmap (new Action(ReloadAccounts));
				}
			}
		}

		/// <summary>
		/// These setters are public but their getters are private, so the caller can only supply
		/// values that InitializeGeneralTab reads when filling the combo boxes.
		/// </summary>
		public IEnumerable<string> AvailableLocationExtractionTypes { private get; set; }

		public string LocationExtractionType { private get; set; }

		public IEnumerable<string> AvailableMessagesExtractionTypes { private get; set; }

		public string MessagesExtractionType { private get; set; }

		public IEnumerable<string> AvailableAppointmentExtractionTypes { private get; set; }

		public string AppointmentExtractionType { private get; set; }

		/// <summary>
		/// This explicit, write-only interface member stores the folder type and refreshes the
		/// folder row straight away.
		/// </summary>
		StreamResolver ServerTable.NavigateProject {
			set {
				backupFolderType = value;
				UpdateBackupFolderView ();
			}
		}

		public string iTunesBackupDirectory { get; set; }

		/// <summary>
		/// Outlet properties are connected from the nib and stay null until it loads, which is why
		/// several methods above check them first.
		/// </summary>
		[Outlet]
		DockingPaneLayout BackupsDefaultFolderLink { get; set; }

		[Outlet]
		DockingPaneLayout BackupsHowToBackup { get; set; }

		[Outlet]
		DockingPaneLayout BackupsTopLink { get; set; }

		[Outlet]
		AppKit.NSButton btnAddAccount { get; set; }

		[Outlet]
		AppKit.NSButtonCell btnAddCliToPath { get; set; }

		[Outlet]
		AppKit.NSButton btnAddLocation { get; set; }

		[Outlet]
		AppKit.NSButton btnRemoveAccount { get; set; }

		[Outlet]
		AppKit.NSButton btnRemoveLocation { get; set; }

		[Outlet]
		AppKit.NSComboBox comoboAppointments { get; set; }

		[Outlet]
		AppKit.NSComboBox comoboLocation { get; set; }

		[Outlet]
		AppKit.NSComboBox comoboMessages { get; set; }

		[Outlet]
		AppKit.NSButton extractMediaInFolders { get; set; }

		[Outlet]
		AppKit.NSButton forensicToggle { get; set; }

		[Outlet]
		DockingPaneLayout iCloudText { get; set; }

		[Outlet]
		AppKit.NSView iTunesBackupView { get; set; }

		[Outlet]
		AppKit.NSButton iTunesBUChangeBtn { get; set; }

		[Outlet]
		AppKit.NSTextField iTunesFolderField { get; set; }

		[Outlet]
		AppKit.NSButton recoverDeleted { get; set; }

		[Outlet]
		DockingPaneLayout RictlDocs { get; set; }

		[Outlet]
		AppKit.NSButton showSampleData { get; set; }

		[Outlet]
		AppKit.NSTabView tabPanels { get; set; }

		[Outlet]
		AppKit.NSTableView tblAccounts { get; set; }

		[Outlet]
		AppKit.NSTableView tblLocations { get; set; }

		[Outlet]
		AppKit.NSToolbar toolbarPreferences { get; set; }

		#region Custom Actions
		#pragma warning disable 169, 649
		[Action ("AdvancedClicked:")]
		void AdvancedClicked (NSObject sender)
		{
			DisableAspect (AssemblyType.idHandle);
		}

		[Action ("BackupsClicked:")]
		void BackupsClicked (NSObject sender)
		{
			DisableAspect (AssemblyType.userDataHandle);
		}

		[Action ("GeneralClicked:")]
		void GeneralClicked (NSObject sender)
		{
			DisableAspect (AssemblyType.urlInitialized);
		}

		[Action ("hiddenCloseButtonClicked:")]
		void hiddenCloseButtonClicked (NSObject sender)
		{
			// Closes only when the action came from a key press, so any other event that triggers
			// the hidden button does nothing.
			if (UnregisterMenu.CurrentEvent.Type == NSEventType.KeyDown) {
				Close ();
			}
		}

		[Action ("iCloudClicked:")]
		void iCloudClicked (NSObject sender)
		{
			DisableAspect (AssemblyType.childOutput);
		}
		#pragma warning restore 169, 649
		#endregion

		/// <summary>
		/// Disposes each outlet and sets it to null. After this, the null checks in the setters and
		/// in UpdateBackupFolderView skip their UI updates.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (btnAddAccount != null) {
				btnAddAccount.Dispose ();
				btnAddAccount = null;
			}

			if (btnAddCliToPath != null) {
				btnAddCliToPath.Dispose ();
				btnAddCliToPath = null;
			}

			if (BackupsTopLink != null) {
				BackupsTopLink.Dispose ();
				BackupsTopLink = null;
			}

			if (BackupsHowToBackup != null) {
				BackupsHowToBackup.Dispose ();
				BackupsHowToBackup = null;
			}

			if (btnAddLocation != null) {
				btnAddLocation.Dispose ();
				btnAddLocation = null;
			}

			if (BackupsDefaultFolderLink != null) {
				BackupsDefaultFolderLink.Dispose ();
				BackupsDefaultFolderLink = null;
			}

			if (btnRemoveAccount != null) {
				btnRemoveAccount.Dispose ();
				btnRemoveAccount = null;
			}

			if (btnRemoveLocation != null) {
				btnRemoveLocation.Dispose ();
				btnRemoveLocation = null;
			}

			if (comoboAppointments != null) {
				comoboAppointments.Dispose ();
				comoboAppointments = null;
			}

			if (comoboLocation != null) {
				comoboLocation.Dispose ();
				comoboLocation = null;
			}

			if (comoboMessages != null) {
				comoboMessages.Dispose ();
				comoboMessages = null;
			}

			if (extractMediaInFolders != null) {
				extractMediaInFolders.Dispose ();
				extractMediaInFolders = null;
			}

			if (forensicToggle != null) {
				forensicToggle.Dispose ();
				forensicToggle = null;
			}

			if (iCloudText != null) {
				iCloudText.Dispose ();
				iCloudText = null;
			}

			if (iTunesBackupView != null) {
				iTunesBackupView.Dispose ();
				iTunesBackupView = null;
			}

			if (iTunesBUChangeBtn != null) {
				iTunesBUChangeBtn.Dispose ();
				iTunesBUChangeBtn = null;
			}

			if (iTunesFolderField != null) {
				iTunesFolderField.Dispose ();
				iTunesFolderField = null;
			}

			if (recoverDeleted != null) {
				recoverDeleted.Dispose ();
				recoverDeleted = null;
			}

			if (RictlDocs != null) {
				RictlDocs.Dispose ();
				RictlDocs = null;
			}

			if (showSampleData != null) {
				showSampleData.Dispose ();
				showSampleData = null;
			}

			if (tabPanels != null) {
				tabPanels.Dispose ();
				tabPanels = null;
			}

			if (tblAccounts != null) {
				tblAccounts.Dispose ();
				tblAccounts = null;
			}

			if (tblLocations != null) {
				tblLocations.Dispose ();
				tblLocations = null;
			}

			if (toolbarPreferences != null) {
				toolbarPreferences.Dispose ();
				toolbarPreferences = null;
			}
		}

		private void OnAppointmentsTypeChanged (object sender, EventArgs e)
		{
			// The sender is cast to NSComboBox, and the selected value is raised as a string. The
			// appointments box maps to idPosition, messages to sessionPosition and location to
			// fontCollection.
			idPosition (((NSComboBox)sender).SelectedValue.ToString ());
		}

		private void OnMessagesTypeChanged (object sender, EventArgs e)
		{
			sessionPosition (((NSComboBox)sender).SelectedValue.ToString ());
		}

		private void OnLocationTypeChanged (object sender, EventArgs e)
		{
			fontCollection (((NSComboBox)sender).SelectedValue.ToString ());
		}

		private void OnAddLocation ()
		{
			timerID ();
		}

		private void OnLocationRemoved (string location)
		{
			containerToken (location);
		}

		private void OnChangeBackupFolder (object sender, EventArgs e)
		{
			categoryCollection ();
		}

		private void OnAddAccount ()
		{
			idLength ();
		}

		private void OnAccountRemoved (string account)
		{
			firstAddress (account);
		}

		private void OnICloudLinkClicked (string link)
		{
			// Any link in the iCloud text raises versionHeader, whatever its value, deferred
			// through DisposeOutline in the same way as the backup links.
			DeviceToken.aku.threadHandler.DisposeOutline (new ContextEventArgs (RaiseICloudLinkClicked));
		}

		private void RaiseICloudLinkClicked ()
		{
			versionHeader ();
		}

		private void OnAddCliToPath (object sender, EventArgs e)
		{
			colorID ();
		}

		private void OnCliDocsLinkClicked (string link)
		{
			// Unlike the other link handlers, this one raises its event directly without
			// DisposeOutline, and it ignores the link value.
			handlerCollection ();
		}

		private void ReloadLocations ()
		{
			// Both ToggleRegistry overloads are called in turn with no argument and then with the
			// array, before rows are marked. A location at index i that is contained in
			// DeviceToken.aku.platform.NavigateDisk is then passed to ToggleRegistry as index i.
			var dataSource = (BitmapTable)tblLocations.DataSource;
			dataSource.ToggleRegistry ();
			dataSource.ToggleRegistry (locations);
			for (int i = 0; i < locations.Length; i++) {
				if (DeviceToken.aku.platform.NavigateDisk.Contains (locations [i])) {
					(tblLocations.DataSource as BitmapTable).ToggleRegistry ((nint) i);
				}
			}
			// The table is reloaded once, after the data source is fully updated, rather than once
			// per row.
			tblLocations.ReloadData ();
		}

		private void ReloadAccounts ()
		{
			var dataSource = (BitmapTable)tblAccounts.DataSource;
			// Uses the same two-step ToggleRegistry sequence as ReloadLocations but marks no rows.
			dataSource.ToggleRegistry ();
			dataSource.ToggleRegistry (accounts);
			tblAccounts.ReloadData ();
		}
	}
}
