using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;
using norbera.presenter.DataViewModels;

namespace merged
{
	/// <summary>
	/// Written from its caller (DriveService, the calendars page): the calendars preview view that
	/// the page's nib loads. The page hands it its list model (RebuildDialog); it lists the
	/// model's appointments, narrows them by the search text and shows the picked appointment or a
	/// message for several or none.
	/// </summary>
	[Register ("CalendarsPreviewView")]
	public sealed class PartitionSite : LineLayout<PartitionSite, Appointment, Appointment>, VectorType<Appointment>
	{
		IconOptions model;
		readonly XmlFileCollection rows = new XmlFileCollection (false);
		readonly AppointmentDelegate appointments = new AppointmentDelegate ();

		public PartitionSite ()
		{
			DisableComponent ();
		}

		public PartitionSite (IntPtr handle) : base (handle)
		{
			DisableComponent ();
		}

		[Export ("initWithCoder:")]
		public PartitionSite (NSCoder coder) : base (coder)
		{
			DisableComponent ();
		}

		void DisableComponent ()
		{
			appointments.selected += rows => {
				var picked = rows.Select (row => model.Visible [row]).ToArray ();
				PublishIcon (picked.Length, picked);
			};
		}

		[Outlet]
		NSTableView appointmentsTableView { get; set; }

		[Outlet]
		NSTextField detailsLabel { get; set; }

		[Outlet]
		NSButton exportButton { get; set; }

		[Outlet]
		NSTextField multiselectionLabel { get; set; }

		[Outlet]
		NSSearchField searchTextBox { get; set; }

		public void RebuildDialog (IconOptions model)
		{
			this.model = model;
		}

		/// <summary>
		/// Reloads the table from the model's visible appointments; call it on the main thread.
		/// </summary>
		public void ShowAppointments ()
		{
			appointments.items = model.Visible;
			rows.AddDomain (model.Visible.Length);
			appointmentsTableView.DataSource = rows;
			appointmentsTableView.Delegate = appointments;
			appointmentsTableView.ReloadData ();
			PublishDisk (false, LoadComponent, model.Visible.Length);
		}

		protected override bool SaveDeployment => false;

		protected override string LoadComponent => string.Empty;

		protected override string SaveDisk => string.Empty;

		protected override void ResolveImage (IList<Appointment> a)
		{
			model.FormatMenuItem (a.ToList ());
		}

		protected override void JoinDrive (IList<Appointment> a)
		{
		}

		protected override void DeleteDomain (IEnumerable<Appointment> a)
		{
		}

		protected override void EditOutline (Appointment a)
		{
			InvokeOnMainThread (() => detailsLabel.StringValue = string.Join (Environment.NewLine, new [] { a.Summary, a.Location, a.Description }.Where (field => !string.IsNullOrEmpty (field))));
		}

		protected override void OpenContext ()
		{
			searchTextBox.StringValue = string.Empty;
		}

		protected override void PublishDisk (bool a, string b, int d)
		{
			multiselectionLabel.Hidden = a;
			multiselectionLabel.StringValue = b;
			detailsLabel.Hidden = !a;
			exportButton.Enabled = d > 0;
		}

		[Action ("Extract:")]
		void Extract (NSButton a)
		{
			DoExtract.Invoke ();
		}

		[Action ("searchTextBoxAction:")]
		void Search (NSObject a)
		{
			model.Search (searchTextBox.StringValue);
			ShowAppointments ();
		}

		sealed class AppointmentDelegate : NSTableViewDelegate
		{
			public Appointment [] items = new Appointment [0];
			public event Action<int []> selected = delegate { };

			public override NSView GetViewForItem (NSTableView tableView, NSTableColumn tableColumn, nint row)
			{
				var item = items [(int)row];
				return NSTextField.CreateLabel (item.Start.HasValue ? item.Start.Value.ToString ("g") + " " + item.Summary : item.Summary);
			}

			public override void SelectionDidChange (NSNotification notification)
			{
				var table = (NSTableView)notification.Object;
				selected (table.SelectedRows.Select (row => (int)row).ToArray ());
			}
		}
	}
}
