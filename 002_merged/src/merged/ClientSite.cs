using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;
using norbera.presenter.DataViewModels;

namespace merged
{
	/// <summary>
	/// Written from its caller (the recordings page, norbera.view.ActionQueue's EditorStack): the
	/// recordings preview view that the page's nib loads. It lists the recordings handed in
	/// (DatabaseDesigner), narrows them by the search text, and plays or stops a recording when its
	/// row is clicked (DockingPaneStream); all recordings go to the export.
	/// </summary>
	[Register ("RecordingsPreviewView")]
	public sealed class ClientSite : FunctionManager<ClientSite, RecordingVM, RecordingVM []>, VectorType<RecordingVM>
	{
		readonly DatabaseDesigner recordings = new DatabaseDesigner ();
		readonly DockingPaneStream rowsDelegate = new DockingPaneStream ();
		readonly NodeResolver rows = new NodeResolver ();

		public ClientSite (IntPtr handle) : base (handle) { DisableComponent (); }

		[Export ("initWithCoder:")]
		public ClientSite (NSCoder coder) : base (coder) { DisableComponent (); }

		void DisableComponent ()
		{
			rowsDelegate.parentReason += (sender, e) => BatchBuildOptions (e.Recording);
		}

		[Outlet]
		NSTableView recordingsTableView { get; set; }

		[Outlet]
		NSButton exportButton { get; set; }

		[Outlet]
		NSSearchField searchTextBox { get; set; }

		protected override bool SaveDeployment => false;

		protected override string LoadComponent => string.Empty;

		protected override string SaveDisk => string.Empty;

		protected override void ResolveImage (IList<RecordingVM> items)
		{
			recordings.JoinSelection (items.ToArray ());
			InvokeOnMainThread (SearchCommand);
		}

		protected override void JoinDrive (IList<RecordingVM> items)
		{
			// Rows cannot be picked, so every recording handed in is exported.
			items.ToList ().ForEach (x => x.selected = true);
		}

		protected override void DeleteDomain (IEnumerable<RecordingVM []> groups) { }

		protected override void EditOutline (RecordingVM [] items) { }

		protected override void OpenContext () => SearchCommand ();

		protected override void PublishDisk (bool hideLabel, string message, int count)
		{
			var source = recordings.UpdateFunction;
			exportButton.Enabled = source != null && source.Length > 0;
		}

		void SearchCommand ()
		{
			// The row count is set before ReloadData, from the same list the delegate reads.
			var visible = recordings.CloneToolbox.ToArray ();
			rows.PublishResource (visible.Length);
			rowsDelegate.JoinSelection (visible);
			recordingsTableView.DataSource = rows;
			recordingsTableView.Delegate = rowsDelegate;
			recordingsTableView.ReloadData ();
		}

		/// <summary>
		/// The playback hooks only redraw the table, so the play-state column follows.
		/// </summary>
		protected override void ExitStore () => recordingsTableView.ReloadData ();
		protected override void BuildSymbol () => recordingsTableView.ReloadData ();
		protected override void IncreaseRegistry () => recordingsTableView.ReloadData ();
		protected override void SelectMemory () => recordingsTableView.ReloadData ();

		[Action ("Extract:")]
		void Extract (NSObject sender)
		{
			DoExtract.Invoke ();
		}

		[Action ("searchTextBoxAction:")]
		void Search (NSObject sender)
		{
			recordings.CloseConfig (searchTextBox.StringValue);
			SearchCommand ();
		}
	}
}
