using System.Collections.Generic;
using System.Linq;
using norbera.presenter.DataViewModels;

namespace merged
{
	/// <summary>
	/// Written from its callers (DriveService, the calendars page, and its view PartitionSite):
	/// the calendars page's list model. It keeps the appointments handed in, all selected for
	/// export, and the ones that the search text leaves, earliest first, for the view to show.
	/// </summary>
	public sealed class IconOptions
	{
		readonly PartitionSite view;
		List<Appointment> appointments = new List<Appointment> ();

		public IconOptions (PartitionSite view)
		{
			this.view = view;
		}

		public Appointment [] Visible { get; private set; } = new Appointment [0];

		/// <summary>
		/// Takes a new list: every appointment is selected, the search is cleared and the view
		/// reloads on the main thread.
		/// </summary>
		public void FormatMenuItem (List<Appointment> items)
		{
			appointments = items;
			items.ForEach (x => x.selected = true);
			Search (string.Empty);
			view.InvokeOnMainThread (view.ShowAppointments);
		}

		/// <summary>
		/// Keeps the appointments whose summary, location or description holds the text, case
		/// ignored; empty text keeps them all.
		/// </summary>
		public void Search (string text)
		{
			var query = (text ?? string.Empty).ToLower ();
			Visible = appointments.Where (x => query.Length == 0 || new [] { x.Summary, x.Location, x.Description }.Any (field => field != null && field.ToLower ().Contains (query))).OrderBy (x => x.Start).ToArray ();
		}
	}
}
