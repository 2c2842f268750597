/*
 * A macOS view, registered with the Objective-C runtime, that shows voicemails in two tables and
 * an export button. Items from the base class go into managerEnabled, and SearchCommand rebuilds
 * callsTableView from them. Item arrays go into addressCount, and SortXmlFile rebuilds
 * detailsTableView from them. Events from parentWrapper and captionHandle are sent back to
 * base-class methods, and the search box filters the rows before the calls table is rebuilt.
 */
using AppKit;
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using norbera.presenter.DataViewModels;


namespace merged
{
	[Foundation.Register("VoiceMailsPreviewView")]
	public sealed class PackageTree : FunctionManager<PackageTree, VoicemailVM, VoicemailVM[]>, VectorType<VoicemailVM>
	{
		static PackageTree()
		{
			// Runs once for the type, before the first instance is built, so every PackageTree
			// shares this value.
			LineLayout<PackageTree, VoicemailVM, VoicemailVM[]>.messageToken = MemoryDesigner.PublishResource(147536);
		}

		ActivatorSet managerEnabled = new();
		ServerInvoker addressCount = new();
		XmlFileCollection namesLength = new(false);
		FormInfo parentWrapper = new();
		XmlFileCollection rootValues = new(false);
		dictionaryMac.GroupFactory captionHandle = new();

		public PackageTree(IntPtr handle) : base(handle) { DisableComponent(); }

		[Export("initWithCoder:")]
		public PackageTree(NSCoder coder) : base(coder) { DisableComponent(); }

		/// <summary>
		/// Both constructors call this, so each instance subscribes its two handlers exactly once.
		/// </summary>
		void DisableComponent()
		{
			parentWrapper.urlInitialized += IncreaseAddin;
			captionHandle.SplitCommand += BatchBuild;
		}

		protected override bool SaveDeployment => true;

		protected override string LoadComponent => MemoryDesigner.PublishResource(147444);

		protected override string SaveDisk => MemoryDesigner.PublishResource(147489);

		/// <summary>
		/// Flattens the groups to count every item, so groups of 2 and 3 give 5, and passes that
		/// total with the unflattened groups.
		/// </summary>
		void IncreaseAddin(object sender, LineResolver<IList<VoicemailVM[]>> args)
		{
			IList<VoicemailVM[]> groups = args.Data;
			var count = groups.SelectMany(group => group).Count();
			PublishIcon(count, args.Data);
		}

		protected override void ResolveImage(IList<VoicemailVM> items)
		{
			managerEnabled.UpdateFunction(items);
			SearchCommand();
		}

		/// <summary>
		/// Flattens all groups into one array and sends it through the same path as a single item
		/// array.
		/// </summary>
		protected override void DeleteDomain(IEnumerable<VoicemailVM[]> groups) => EditOutline(groups.SelectMany(group => group).ToArray());

		protected override void EditOutline(VoicemailVM[] items)
		{
			// The array is copied with ToArray before it is passed on.
			addressCount.AddDomain(items.ToArray());
			SortXmlFile();
		}

		protected override void JoinDrive(IList<VoicemailVM> items) { }

		protected override void OpenContext() => SearchCommand();

		protected override void PublishDisk(bool hideLabel, string message, int count)
		{
			multiselectionLabel.Hidden = hideLabel;
			multiselectionLabel.StringValue = message;

			SortXmlFile();

			// The details table is shown only when the label is hidden, so only one of the two is
			// visible at a time.
			detailsTableView.Hidden = !hideLabel;
			exportButton.Enabled = count > 0;
		}

		void BatchBuild(object sender, AddinResolver args) => BatchBuildOptions(args.VoiceMail);

		void SortXmlFile()
		{
			// The data source takes its row count from addressCount before the reload, so the
			// table asks for the right number of rows.
			rootValues.AddDomain(addressCount.DeleteBitmap.Count());

			((OutlineLayout<WindowContext>)captionHandle).SplitCommand(addressCount.DeleteBitmap);
			detailsTableView.DataSource = rootValues;
			detailsTableView.Delegate = captionHandle;
			detailsTableView.ReloadData();
		}

		void SearchCommand()
		{
			// Each entry becomes a row labelled with its Title, and the entry itself is carried
			// along.
			var rows = managerEnabled.AttachClient.Select(row => new Builder<ActionSettings>(row.Title, row)).ToList();
			namesLength.AddDomain(rows.Count());
			parentWrapper.LoadActivity(rows);
			callsTableView.DataSource = namesLength;
			callsTableView.Delegate = parentWrapper;
			callsTableView.ReloadData();

			// Runs after ReloadData, so it acts on the rows that were just loaded.
			parentWrapper.UncheckQueue(callsTableView);
		}

		/// <summary>
		/// These four hooks only redraw the details table and leave its data unchanged.
		/// </summary>
		protected override void ExitStore() => detailsTableView.ReloadData();
		protected override void BuildSymbol() => detailsTableView.ReloadData();
		protected override void IncreaseRegistry() => detailsTableView.ReloadData();
		protected override void SelectMemory() => detailsTableView.ReloadData();

		[Outlet]
		NSTableView callsTableView { get; set; }

		[Outlet]
		NSTableView detailsTableView { get; set; }

		[Outlet]
		NSView detailsView { get; set; }

		[Outlet]
		NSButton exportButton { get; set; }

		[Outlet]
		NSTextField multiselectionLabel { get; set; }

		[Outlet]
		NSSearchField searchTextBox { get; set; }

		[Action("exportAction:")]
		void UpdatePackage(NSButton sender) => DoExtract();

		[Action("searchTextBoxAction:")]
		void ShowControl(NSObject sender)
		{
			var searchText = searchTextBox.StringValue;
			// The search text is applied to the item store first, so the rebuild below shows only
			// the filtered rows.
			managerEnabled.CloseConfig(searchText, null);
			SearchCommand();
		}

		/// <summary>
		/// Disposes each outlet and sets it to null; the null checks make a second call do nothing.
		/// </summary>
		void SplitSymbol()
		{
			if (callsTableView != null)
			{
				callsTableView.Dispose();
				callsTableView = null;
			}

			if (detailsTableView != null)
			{
				detailsTableView.Dispose();
				detailsTableView = null;
			}

			if (detailsView != null)
			{
				detailsView.Dispose();
				detailsView = null;
			}

			if (exportButton != null)
			{
				exportButton.Dispose();
				exportButton = null;
			}

			if (multiselectionLabel != null)
			{
				multiselectionLabel.Dispose();
				multiselectionLabel = null;
			}

			if (searchTextBox != null)
			{
				searchTextBox.Dispose();
				searchTextBox = null;
			}
		}
	}
}
