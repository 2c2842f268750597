/*
 * Groups view-model entries by a key (their Group, else their Actor, else a fixed localized text)
 * and shows the groups in one table, each with a checkbox, and the chosen group's entries in a
 * second table. ReduceAssistant stores the full set and rebuilds everything, and the filter pop-up
 * rebuilds from that stored set. Each rebuild refills the group map and wires a fresh
 * MemoryDesigner and StoreConverter. Selecting a group loads its entries; checking a group marks
 * all its entries selected and updates the count label and the extract button. An external event
 * refreshes the shown entries, and the Extract action runs whatever DoExtract holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

using AppKit;
using Foundation;

using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace merged
{
	[Register ("MessagePreviewerView")]
	public sealed class ActivityDesigner : NSView, ContextResolver
	{
		/// <summary>
		/// One group: its row in the groups table plus the entries that share its key.
		/// </summary>
		sealed class WindowProvider
		{
			public PartitionDictionary Require;
			public List<ImageAttribute> projectsContext = new List<ImageAttribute>();
		}

		/// <summary>
		/// Row model for the groups table: Count holds the group key shown as the label, Clear the
		/// checkbox state, GetPartition the number of entries added to the group.
		/// </summary>
		sealed class PartitionDictionary
		{
			public string Count;
			public bool Clear;
			public int GetPartition;
		}

		/// <summary>
		/// Delegate for the groups table. It fills each row's checkbox view, raises ToggleRegistry
		/// on selection changes and BuildDisk whenever a group's checkbox state is set.
		/// </summary>
		sealed class MemoryDesigner : NSTableViewDelegate
		{
			readonly List<PartitionDictionary> requireRender;

			public readonly NSTableViewDataSource dataSource;

			event Action<PartitionDictionary> Removing;
			event Action<PartitionDictionary> IconHelper;

			public MemoryDesigner (List<PartitionDictionary> t)
			{
				// Both events start with empty handlers, so raising them with no subscriber does
				// not throw.
				Removing = r => { };
				IconHelper = o => { };
				// The row count is fixed here, so the table only matches the list as long as the
				// list is not resized later.
				dataSource = new ServerContext (t.Count);
				requireRender = t;
			}

			public event Action<PartitionDictionary> ToggleRegistry {
				add { Removing += value; }
				remove { Removing -= value; }
			}

			public event Action<PartitionDictionary> BuildDisk {
				add { IconHelper += value; }
				remove { IconHelper -= value; }
			}

			public override NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
				var formStack = tableView.MakeView (tableColumn.Identifier, Self) as FormStack;
				formStack.lblActor.StringValue = requireRender [(int)row].Count;
				formStack.checkBox.State = requireRender [(int)row].Clear ? NSCellStateValue.On : NSCellStateValue.Off;
				// The checkbox callback writes the new state into the row model and then reports
				// that group to BuildDisk subscribers.
				formStack.check = b =>
				{
					var @decimal = requireRender [(int)row];
					@decimal.Clear = b;
					IconHelper (@decimal);
				};
				// The check-all callback sets every group, then reloads the table so every
				// checkbox shows its new state.
				formStack.dbw = a =>
				{
					SetAllChecked (a);
					tableView.ReloadData ();
				};
				return formStack;
			}

			/// <summary>
			/// Every group is checked only when the value is QueueSettings.lockCollection and
			/// unchecked otherwise; BuildDisk is raised once per group.
			/// </summary>
			void SetAllChecked (QueueSettings on)
			{
				foreach (var @using in requireRender) {
					@using.Clear = on == QueueSettings.lockCollection;
					IconHelper (@using);
				}
			}

			public override nfloat GetRowHeight (NSTableView tableView, nint row)
			{
				return 17;
			}

			public override void SelectionDidChange (NSNotification notification)
			{
				var intPtr = (notification.Object as NSTableView).SelectedRow;
				// SelectedRow is -1 when nothing is selected, and subscribers then receive null
				// instead of a group.
				Removing (intPtr < 0 ? null : requireRender [(int)intPtr]);
			}

			class ServerContext : NSTableViewDataSource
			{
				nint count = 0;

				public ServerContext (nint t)
				{
					count = t;
				}

				public override nint GetRowCount (NSTableView tableView)
				{
					return count;
				}
			}
		}

		public VectorDictionary.TreeNodeInvoker TryCatch;

		TextFileEditor<ImageAttribute> checkpointer;
		AssistantResolver<VectorDictionary, ImageAttribute> toggler;

		/// <summary>
		/// True while this view is subscribed to the external refresh event, so a rebuild does not
		/// subscribe a second time.
		/// </summary>
		bool persons;
		Action collection = new Action (() => { });
		/// <summary>
		/// Group key to group. It is cleared and refilled on each rebuild and read later when
		/// groups are selected or checked.
		/// </summary>
		readonly Dictionary<string, WindowProvider> memoryProvider;
		public event Action<bool> ToggleRegistry;
		/// <summary>
		/// The last full set passed to ReduceAssistant; the filter pop-up always filters this set,
		/// not the currently shown one.
		/// </summary>
		IEnumerable<DataViewModel> newDict;
		readonly object sync = new object ();

		/// <summary>
		/// Key of the group whose entries fill the messages table, or null when none is chosen.
		/// </summary>
		string actor;

		public ActivityDesigner (IntPtr p) : base (p)
		{
			memoryProvider = new Dictionary<string, WindowProvider> ();
			ToggleRegistry = new Action<bool> (t => { });
			AttachStore ();
		}

		[Export ("initWithCoder:")]
		public ActivityDesigner (NSCoder t) : base (t)
		{
			collection = new Action (() => { });
			memoryProvider = new Dictionary<string, WindowProvider> ();
			ToggleRegistry = new Action<bool> (b => { });
			AttachStore ();
		}

		void AttachStore ()
		{
		}

		/// <summary>
		/// Handler for the external event: it hands DeleteDomain to DisposeOutline to reload the
		/// current group's entries.
		/// </summary>
		void AttachStore (bool t)
		{
			EditorOptions.ThreadHandler.DisposeOutline (new ContextEventArgs (DeleteDomain));
		}

		public override void RemoveFromSuperview ()
		{
			base.RemoveFromSuperview ();
			// Unsubscribes and clears the flag, so the next rebuild subscribes again if the view
			// is reused.
			DeviceToken.ald.ToggleRegistry -= AttachStore;
			persons = false;
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();

			TryCatch = new VectorDictionary.TreeNodeInvoker (tblMessages);
			checkpointer = new TextFileEditor<ImageAttribute> ();
			toggler = new MenuItemSite (tblMessages, TryCatch, checkpointer);

			// Sizes the single column to the table's width; the raised MaxWidth lets that width
			// exceed the column's earlier limit.
			var nsTableColumn = tblMessages.TableColumns () [0];
			nsTableColumn.MaxWidth = nfloat.MaxValue;
			nsTableColumn.Width = tblMessages.Frame.Width;

			tblMessages.PostsBoundsChangedNotifications = true;
			tblMessages.Delegate = toggler;
			tblMessages.DataSource = checkpointer;

			tblMessages.ReloadData ();
		}

		public Action DoExtract {
			// Defaults to an empty action, so pressing Extract before a handler is assigned does
			// nothing.
			private get { return collection; }
			set { collection = value; }
		}

		public void ReduceAssistant (IEnumerable<DataViewModel> t)
		{
			// The lock keeps a new set from being stored and rebuilt while another thread is doing
			// the same.
			lock (sync) {
				newDict = t;
				AttachStore (t);
			}
		}

		void ReplaceWindow (int t, int i)
		{
			lblCount.StringValue = string.Format (PartitionFactory.ToggleRegistry (150179), t, i);
		}

		string AttachStore (CommandInfo m)
		{
			// Group key of an entry: Group when it is not null, else Actor, else a fixed localized
			// text.
			return m.Group ?? (m.Actor ?? PartitionFactory.ToggleRegistry (150224));
		}

		void AttachStore (IEnumerable<DataViewModel> t)
		{
			var storeConverter = new StoreConverter ();
			storeConverter.KAuthLogin = this;

			if (!persons) {
				persons = true;
				DeviceToken.ald.ToggleRegistry += AttachStore;
			}

			// The first entry's group becomes the chosen group, and an empty set leaves none
			// chosen.
			actor = t.Any () ? AttachStore (t.First () as CommandInfo) : null;
			memoryProvider.Clear ();

			// Resets the UI first: extract disabled, no group selected, empty messages table and a
			// count of zero of zero.
			InvokeOnMainThread (storeConverter.ToggleRegistry);
			storeConverter.messageCount = storeConverter.deletedCount = 0;
			storeConverter.callback = storeConverter.BuildDisk;
			var enumerable = ResourceDictionary.ToggleRegistry<CommandInfo, DataViewModel> (t, d => (CommandInfo)d);
			SymbolTree.fhs (enumerable);
			foreach (CommandInfo current in enumerable) {
				string text = AttachStore (current);
				if (!memoryProvider.ContainsKey (text)) {
					memoryProvider [text] = new WindowProvider {
						Require = new PartitionDictionary {
							Count = text,
							GetPartition = 0
						}
					};
				}
				// Each entry is wrapped and added under its key, and the group's count goes up by
				// one, so GetPartition equals the entries added.
				memoryProvider [text].projectsContext.Add (new SymbolTree.TreeNodeResolver (current));
				memoryProvider [text].Require.GetPartition++;
			}
			foreach (KeyValuePair<string, WindowProvider> current2 in memoryProvider) {
				current2.Value.projectsContext.Sort ((a, b) => a.Date.CompareTo (b.Date));
				// A group counts as checked if any of its entries was already selected, and then
				// all its entries take that state. Example: entries selected false, true, false
				// give a checked group with all three selected.
				current2.Value.Require.Clear = current2.Value.projectsContext.Any (m => m.selected);
				foreach (var now in current2.Value.projectsContext) {
					now.selected = current2.Value.Require.Clear;
				}
			}
			// Recounts now that the checkbox states are known.
			storeConverter.callback ();
			foreach (var current3 in memoryProvider.Values) {
				current3.projectsContext = SymbolTree.ToggleRegistry (current3.projectsContext).ToList ();
			}
			// Groups are ordered by the Date of the last entry in each list, newest first.
			List<PartitionDictionary> list2 = (from a in memoryProvider.Values
			                                       orderby a.projectsContext.Last ().Date descending
			                                       select a.Require).ToList<PartitionDictionary> ();
			storeConverter.model = new MemoryDesigner (list2);
			InvokeOnMainThread (storeConverter.EditMenuItem);
			// Handlers are attached after the model is built, so selecting or checking a group
			// goes to this converter.
			storeConverter.model.ToggleRegistry += storeConverter.ToggleRegistry;
			storeConverter.model.BuildDisk += storeConverter.BuildDisk;
			InvokeOnMainThread (storeConverter.RemoveSelection);
		}

		public object[] BuildDisk {
			get {
				return new object[0];
			}
		}

		[Outlet]
		NSButton btnExtract { get; set; }

		[Outlet]
		NSTextField lblCount { get; set; }

		[Outlet]
		NSTextField lblTo { get; set; }

		[Outlet]
		NSProgressIndicator pbLoading { get; set; }

		[Outlet]
		NSTableView tblActors { get; set; }

		[Outlet]
		NSTableView tblMessages { get; set; }

		[Outlet]
		NSView vMain { get; set; }

		/// <summary>
		/// Disposes each outlet that is set and clears its reference.
		/// </summary>
		private void BuildStore ()
		{
			if (btnExtract != null) {
				btnExtract.Dispose ();
				btnExtract = null;
			}

			if (lblCount != null) {
				lblCount.Dispose ();
				lblCount = null;
			}

			if (lblTo != null) {
				lblTo.Dispose ();
				lblTo = null;
			}

			if (pbLoading != null) {
				pbLoading.Dispose ();
				pbLoading = null;
			}

			if (tblActors != null) {
				tblActors.Dispose ();
				tblActors = null;
			}

			if (tblMessages != null) {
				tblMessages.Dispose ();
				tblMessages = null;
			}

			if (vMain != null) {
				vMain.Dispose ();
				vMain = null;
			}
		}

		/// <summary>
		/// Reapplies SymbolTree.ToggleRegistry to every group, reloads the chosen group's entries
		/// (or an empty list), and then queues FreeEmulator to refresh the labels and table.
		/// </summary>
		void DeleteDomain ()
		{
			foreach (var current in memoryProvider.Values) {
				current.projectsContext = (from t in SymbolTree.ToggleRegistry (current.projectsContext)
				                           select t).ToList<ImageAttribute> ();
			}

			if (actor != null) {
				var array = memoryProvider [actor].projectsContext.ToArray ();
				checkpointer.ToggleRegistry (array, new SymbolTree.TreeNodeResolver (new Sms ()));
			} else {
				checkpointer.ToggleRegistry (new ImageAttribute[0], new SymbolTree.TreeNodeResolver (new Sms ()));
			}

			DriveQueue.FormatMenuItem (FreeEmulator);
		}

		void FreeEmulator ()
		{
			// The recipient label is cleared first and only refilled when a group is chosen.
			lblTo.StringValue = "";
			tblMessages.ReloadData ();
			if (actor != null) {
				lblTo.StringValue = string.Format (PartitionFactory.ToggleRegistry (150237), actor);
				toggler.ToggleRegistry ();
			}
		}

		/// <summary>
		/// Holds the state of one rebuild and the handlers that the groups table's events call for
		/// it.
		/// </summary>
		sealed class StoreConverter
		{
			public ActivityDesigner KAuthLogin;
			public int messageCount, deletedCount;
			public MemoryDesigner model;
			public Action callback;
			public Action refreshCounts;

			/// <summary>
			/// Puts the view back to an empty state, but leaves actor as it is.
			/// </summary>
			public void ToggleRegistry ()
			{
				KAuthLogin.btnExtract.Enabled = false;
				KAuthLogin.tblActors.SelectRow (-1, false);
				KAuthLogin.checkpointer.ToggleRegistry (new ImageAttribute[0], 
				                                       new SymbolTree.TreeNodeResolver (new Sms ()));
				KAuthLogin.tblMessages.ReloadData ();
				KAuthLogin.lblTo.StringValue = "";
				KAuthLogin.ReplaceWindow (0, 0);
			}

			/// <summary>
			/// The recount lambda is created once and reused. Example: a checked group of 3 and an
			/// unchecked group of 2 give messageCount 5, deletedCount 3 and a label formatted with
			/// 3 and 5.
			/// </summary>
			public void BuildDisk ()
			{
				KAuthLogin.InvokeOnMainThread (refreshCounts ?? (refreshCounts = new Action (() =>
				{
					messageCount = 0;
					deletedCount = 0;
					foreach (var current in KAuthLogin.memoryProvider) {
						int getPartition = current.Value.Require.GetPartition;
						messageCount += getPartition;
						if (current.Value.Require.Clear) {
							deletedCount += getPartition;
						}
					}
					KAuthLogin.ReplaceWindow (deletedCount, messageCount);
				})));
			}

			public void EditMenuItem ()
			{
				KAuthLogin.tblActors.Delegate = model;
				KAuthLogin.tblActors.DataSource = model.dataSource;
			}

			/// <summary>
			/// Runs when the groups table selection changes; it always empties the messages table,
			/// then fills it from the selected group if there is one.
			/// </summary>
			public void ToggleRegistry (PartitionDictionary statusBarArt)
			{
				KAuthLogin.checkpointer.ToggleRegistry (new ImageAttribute[0], new SymbolTree.TreeNodeResolver (new Sms ()));
				KAuthLogin.lblTo.StringValue = "";
				KAuthLogin.tblMessages.ReloadData ();
				if (statusBarArt != null) {
					KAuthLogin.actor = statusBarArt.Count;
					ImageAttribute[] array = KAuthLogin.memoryProvider [KAuthLogin.actor].projectsContext.ToArray ();
					KAuthLogin.lblTo.StringValue = string.Format (PartitionFactory.ToggleRegistry (150237), KAuthLogin.actor);
					KAuthLogin.checkpointer.ToggleRegistry (array, new SymbolTree.TreeNodeResolver (new Sms ()));
					KAuthLogin.toggler.ToggleRegistry ();
				}
			}

			/// <summary>
			/// Copies the group's checkbox state to all its entries, recounts, then enables Extract
			/// and raises the view's ToggleRegistry with true only when at least one entry is in a
			/// checked group.
			/// </summary>
			public void BuildDisk (PartitionDictionary r)
			{
				foreach (var current in KAuthLogin.memoryProvider [r.Count].projectsContext) {
					current.selected = r.Clear;
				}
				callback ();
				// InvokeOnMainThread runs the recount synchronously, so deletedCount is already
				// current when it is read here.
				KAuthLogin.ToggleRegistry (KAuthLogin.btnExtract.Enabled = (deletedCount > 0));
			}

			public void RemoveSelection ()
			{
				KAuthLogin.tblActors.ReloadData ();
			}
		}

		[Action ("Extract:")]
		void AttachStore (NSButton t)
		{
			DoExtract ();
		}

		/// <summary>
		/// Delegate for the messages table that refuses every row selection.
		/// </summary>
		sealed class MenuItemSite : AssistantResolver<VectorDictionary, ImageAttribute>
		{
			public MenuItemSite (NSTableView a, Function<VectorDictionary, ImageAttribute> r, TextFileEditor<ImageAttribute> s) : base (a, r, s)
			{
			}

			public override bool ShouldSelectRow (NSTableView tableView, nint row)
			{
				return false;
			}
		}

		[Action ("ShowDeletedChanged:")]
		void AttachStore (NSPopUpButton t)
		{
			var diskSettings = new DiskSettings();
			diskSettings._messages = false;
			diskSettings.clearMemory = true;
			// Index 0 keeps all entries, index 1 only deleted ones and index 2 only non-deleted
			// ones; any other index falls back to deleted only.
			switch ((long)t.IndexOfSelectedItem) {
			case 0:
				diskSettings._messages = true;
				break;
			case 1:
				diskSettings._messages = false;
				break;
			case 2:
				diskSettings._messages = diskSettings.clearMemory = false;
				break;
			}
			// The filtered set is rebuilt without replacing newDict, so switching filters always
			// starts from the full set.
			AttachStore (from z in newDict
			             where diskSettings.YamlLoader (z)
			             select z);
		}

		sealed class DiskSettings
		{
			public bool _messages;
			public bool clearMemory;

			/// <summary>
			/// Keeps the entry when _messages is set; otherwise it keeps it only when its deleted
			/// flag equals clearMemory.
			/// </summary>
			public bool YamlLoader (DataViewModel a)
			{
				return _messages || (a.deleted == clearMemory);
			}
		}
	}
}
