/*
 * A table delegate for WindowInvoker rows. When the selection changes, it maps each selected row
 * index to its item's Appointment and raises logInstance with the whole list. AttachClient builds
 * each cell: it matches the column identifier to a cell identifier and one text field (Date, Time,
 * Title or Duration), then fills a view from UpdateFunction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;

namespace merged
{
	public sealed class MethodToken : VectorEventArgs<WindowInvoker>
	{
		static string queryHandle;
		static string userDataHandle;
		static string childOutput;
		static string idHandle;
		static string managerAvailable;

		public MethodToken()
		{
			// A no-op handler is attached at construction, so raising the event never finds a null
			// delegate, even with no outside subscribers.
			logInstance = appointments => { };
		}

		public event Action<IList<norbera.presenter.DataViewModels.Appointment>> logInstance;

		public override void SelectionDidChange(NSNotification notification)
		{
			var tableView = (NSTableView)notification.Object;
			var selectedCount = (int)tableView.SelectedRowCount;
			var selectedRows = tableView.SelectedRows;
			var appointments = new List<norbera.presenter.DataViewModels.Appointment>();
			for (int i = 0; i < selectedRows.Count(); i++)
			{
				// Row indexes point into rootAddress by position, so selected rows 0 and 2 add the
				// first and third items' idToken. ElementAt throws if an index is past the end of
				// the sequence.
				appointments.Add(rootAddress.ElementAt((int)selectedRows.ElementAt(i)).idToken);
			}
			logInstance(appointments);
		}

		protected override NSView AttachClient(NSTableView tableView, NSTableColumn column, nint row, WindowInvoker item)
		{
			var text = string.Empty;
			var entry = item;
			var identifier = string.Empty;

			// A column that matches none of the four identifiers leaves both identifier and text
			// as empty strings.
			if (column.Identifier.Equals(MemoryDesigner.PublishResource(147355)))
			{
				identifier = MemoryDesigner.PublishResource(147616);
				text = entry.Date;
			}
			else if (column.Identifier.Equals(MemoryDesigner.PublishResource(145989)))
			{
				identifier = MemoryDesigner.PublishResource(146012);
				text = entry.Time;
			}
			else if (column.Identifier.Equals(MemoryDesigner.PublishResource(147378)))
			{
				identifier = MemoryDesigner.PublishResource(146102);
				text = entry.Title;
			}
			else if (column.Identifier.Equals(MemoryDesigner.PublishResource(146261)))
			{
				identifier = MemoryDesigner.PublishResource(146292);
				text = entry.Duration;
			}

			var lw = UpdateFunction(tableView, identifier);
			lw.StringValue = text;

			return lw;
		}
	}
}
