/*
 * Shows voicemails in a calls table and a details table, and adds the view controller that owns
 * the view. Selecting rows in the calls table raises callsDelegate's AttachBitmap event, which
 * passes the flattened count and the groups to ReduceEmulator. Base hooks then pass the selection
 * through CheckMenu into selectedVoicemails, and RefreshDetails rebuilds the details table from
 * that. Clicking a details row raises detailsDelegate's SplitCommand, which toggles audio playback
 * through ConditionTable. ConditionTable's playback hooks then reload the details table. The item
 * list and the search text both go to voicemailLoader, and RefreshCalls regroups its UncheckPlugin
 * value into the calls table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;
using dictionaryMac.mac;
using Foundation;
using norbera.mac;
using norbera.presenter.DataViewModels;
using merged;
using MenuScope = merged.MenuScope;
namespace dictionaryMac
{
	/// <summary>
	/// This is the table preview of voicemails, listing their calls and the details of the selected ones.
	/// </summary>
	[Register("VoiceMailsPreviewView")]
	public sealed class ContextDictionary : ConditionTable<ContextDictionary, VoicemailVM,
		VoicemailVM[]>, ReferenceLoader<VoicemailVM>
	{
		static ContextDictionary()
		{
			// Stores the looked-up string in nextLine. DeviceTable's parameterless constructor
			// passes the same lookup to its base.
			nextLine = MenuScope.ResolveTextFile(115692);
		}

		NSTableView callsTableViewOutlet; NSTableView detailsTableViewOutlet; NSView detailsViewOutlet; NSButton exportButtonOutlet; NSTextField multiselectionLabelOutlet; NSSearchField searchTextBoxOutlet;

		ViewLoader voicemailLoader = new ViewLoader();

		/// <summary>
		/// Holds the current selection, which RefreshDetails feeds to the details table.
		/// </summary>
		ToolbarDictionary selectedVoicemails = new ToolbarDictionary();

		/// <summary>
		/// Each data source only reports a row count, which the Refresh methods set before
		/// ReloadData. The delegates supply the cells.
		/// </summary>
		ControlDictionary callsDataSource = new ControlDictionary(false);
		NetworkDictionary callsDelegate = new NetworkDictionary();
		ControlDictionary detailsDataSource = new ControlDictionary(false);

		GroupFactory detailsDelegate = new GroupFactory();

		/// <summary>
		/// Both constructors subscribe because the view can come from a native handle or be decoded
		/// from a nib. A view built through a constructor that skipped Subscribe would ignore row
		/// selections and clicks.
		/// </summary>
		public ContextDictionary(IntPtr handle) : base(handle)
		{
			Subscribe();
		}

		[Export("initWithCoder:")]
		public ContextDictionary(NSCoder coder) : base(coder)
		{
			Subscribe();
		}

		void Subscribe()
		{
			callsDelegate.AttachBitmap += OnCallsSelected;
			detailsDelegate.SplitCommand += OnVoiceMailSelected;
		}

		protected override bool EditProject => true;

		protected override string CheckRegistry => MenuScope.ResolveTextFile(115600);

		protected override string UncheckPlugin => MenuScope.ResolveTextFile(115645);

		/// <summary>
		/// Flattens the selected groups to count individual voicemails: groups of 2 and 1 give 3.
		/// That count goes to the base ReduceEmulator overload together with the groups.
		/// </summary>
		void OnCallsSelected(object sender, EditorList<IList<VoicemailVM[]>> e)
		{
			var groups = e.Data;
			int count = groups.SelectMany<VoicemailVM[], VoicemailVM>(group => group).Count();
			ReduceEmulator(count, e.Data);
		}

		/// <summary>
		/// Hands the new item list to the loader, then rebuilds the calls table from it.
		/// </summary>
		protected override void AttachBitmap(IList<VoicemailVM> items)
		{
			voicemailLoader.UncheckPlugin(items); RefreshCalls();
		}

		/// <summary>
		/// Flattens the groups into one array so that CheckMenu sees every voicemail from every
		/// selected group.
		/// </summary>
		protected override void PrintDatabase(IEnumerable<VoicemailVM[]> groups)
		{
			CheckMenu((from arr in groups
				from vm in arr
					select vm).ToArray());
		}

		/// <summary>
		/// Replaces the stored selection, then rebuilds the details table so that it shows exactly
		/// these items.
		/// </summary>
		protected override void CheckMenu(VoicemailVM[] items)
		{
			selectedVoicemails.SplitCommand((from vm in items
				select vm).ToArray()); RefreshDetails();
		}

		protected override void UncheckSelection(IList<VoicemailVM> items)
		{
		}

		protected override void FormatView()
		{
			RefreshCalls();
		}

		/// <summary>
		/// The label and the details table never show together: showDetails true hides the label
		/// and shows the table. Export needs at least one item, so a count of 0 disables it.
		/// </summary>
		protected override void CheckOutline(bool showDetails, string label, int count)
		{
			multiselectionLabel.Hidden = showDetails;
			multiselectionLabel.StringValue = label;
			RefreshDetails();
			detailsTableView.Hidden = !showDetails;
			exportButton.Enabled = count > 0;
		}

		/// <summary>
		/// A click on a details row toggles playback. Clicking the voicemail that is playing stops
		/// it, and clicking another one stops the current one and starts the new one.
		/// </summary>
		void OnVoiceMailSelected(object sender, EditorLayout e)
		{
			ReduceEmulator((ActionManager)e.VoiceMail);
		}

		void RefreshDetails()
		{
			// The count and the items are pushed before the table is attached and reloaded, so the
			// reload reads fresh data.
			detailsDataSource.ResolveTextFile(selectedVoicemails.SplitCommand.Count());
			((OutlineLayout<PathList>)detailsDelegate).SplitCommand(selectedVoicemails.SplitCommand);
			detailsTableView.DataSource = detailsDataSource;
			detailsTableView.Delegate = detailsDelegate;
			detailsTableView.ReloadData();
		}

		void RefreshCalls()
		{
			// The calls are regrouped from the loader's current list on every call, so both search
			// and item changes end up here.
			var calls = PathEditor.ResolveTextFile(voicemailLoader.UncheckPlugin);
			callsDataSource.ResolveTextFile(calls.Count());
			callsDelegate.CheckRegistry(calls);
			callsTableView.DataSource = callsDataSource;
			callsTableView.Delegate = callsDelegate;
			callsTableView.ReloadData();
			// Runs after ReloadData, so callsDelegate works against a table that already holds the
			// new rows.
			callsDelegate.UncheckPlugin(callsTableView);
		}

		/// <summary>
		/// The four playback hooks from ConditionTable (finished, same item toggled off, started,
		/// stopped) each reload the details table so that row play state redraws.
		/// </summary>
		protected override void ViewEditor()
		{
			detailsTableView.ReloadData();
		}

		protected override void LoadProject()
		{
			detailsTableView.ReloadData();
		}

		protected override void ListCondition()
		{
			detailsTableView.ReloadData();
		}

		protected override void DisableFunction()
		{
			detailsTableView.ReloadData();
		}

		/// <summary>
		/// These outlet properties are backed by plain fields, which ReleaseDesignerOutlets clears
		/// through the setters.
		/// </summary>
		[Outlet] NSTableView callsTableView { get => callsTableViewOutlet; set => callsTableViewOutlet = value; }
		[Outlet] NSTableView detailsTableView { get => detailsTableViewOutlet; set => detailsTableViewOutlet = value; }
		[Outlet] NSView detailsView { get => detailsViewOutlet; set => detailsViewOutlet = value; }
		[Outlet] NSButton exportButton { get => exportButtonOutlet; set => exportButtonOutlet = value; }
		[Outlet] NSTextField multiselectionLabel { get => multiselectionLabelOutlet; set => multiselectionLabelOutlet = value; }
		[Outlet] NSSearchField searchTextBox { get => searchTextBoxOutlet; set => searchTextBoxOutlet = value; }

		[Action("exportAction:")]
		void ExportAction(NSButton sender)
		{
			DoExtract();
		}

		[Action("searchTextBoxAction:")]
		void SearchTextBoxAction(NSObject sender)
		{
			// The search text goes to the loader and the calls table is rebuilt. The details table
			// is not touched here.
			string searchText = searchTextBox.StringValue; voicemailLoader.UncheckPlugin(searchText, null); RefreshCalls();
		}

		/// <summary>
		/// Disposes each outlet and sets it to null. The null checks let a second call skip outlets
		/// that are already released.
		/// </summary>
		void ReleaseDesignerOutlets()
		{
			if (callsTableView != null)
			{
				callsTableView.Dispose(); callsTableView = null;
			}

			if (detailsTableView != null)
			{
				detailsTableView.Dispose(); detailsTableView = null;
			}

			if (detailsView != null)
			{
				detailsView.Dispose(); detailsView = null;
			}

			if (exportButton != null)
			{
				exportButton.Dispose(); exportButton = null;
			}

			if (multiselectionLabel != null)
			{
				multiselectionLabel.Dispose(); multiselectionLabel = null;
			}

			if (searchTextBox != null)
			{
				searchTextBox.Dispose(); searchTextBox = null;
			}
		}
		}

	/// <summary>
	/// This is the ViewController for ContextDictionary.
	/// </summary>
	[Register("VoiceMailsPreviewViewController")]
	public sealed class DeviceTable : SolutionSite<ContextDictionary, VoicemailVM>
	{
		static DeviceTable()
		{
			nextLine = MenuScope.ResolveTextFile(115735);
		}

		public DeviceTable(IntPtr handle) : base(handle)
		{
			Initialize();
		}

		[Export("initWithCoder:")]
		public DeviceTable(NSCoder coder) : base(coder)
		{
			Initialize();
		}

		/// <summary>
		/// Uses the same lookup that ContextDictionary stores in its static constructor.
		/// </summary>
		public DeviceTable() : base(MenuScope.ResolveTextFile(115692))
		{
			Initialize();
		}

		void Initialize()
		{
		}

		/// <summary>
		/// Casts base.View, so the cast throws unless the view is a ContextDictionary. ViewToolbar
		/// hands this typed view to the base.
		/// </summary>
		public ContextDictionary HideGroup => (ContextDictionary)base.View;

		protected override ContextDictionary ViewToolbar()
		{
			return HideGroup;
		}
	}
}
