using System;
using AppKit;
using System.Linq;
using Foundation;
using System.Collections.Generic;
namespace merged
{
	#region User Controls
	[Register ("CalendarsPreviewViewController")]
	public sealed class DriveService : OutlineEventArgs <PartitionSite, norbera.presenter.DataViewModels.Appointment>
	{
		static DriveService ()
		{
			// Sets a static on the shared generic base, so it applies to every OutlineEventArgs with
			// these same type arguments, not only this instance.
			nextCategory = WindowSite.FormatMenuItem (144471);
		}
 		
		IconOptions variableHandle;
 
 		public DriveService (IntPtr handle) : base (handle) { Initialize (); }
 
		[Export ("initWithCoder:")]
		public DriveService (NSCoder coder) : base (coder) { Initialize (); }
 
		public DriveService () : base (WindowSite.FormatMenuItem (144506)) { Initialize (); }

		/// <summary>
		/// The view is handed the IconOptions made here, so this must run after the view is loaded;
		/// every constructor calls it.
		/// </summary>
		void Initialize ()
		{
			variableHandle = new IconOptions (SearchCommand);
			SearchCommand.RebuildDialog (variableHandle);
		}

		protected override void ExtractEditor(IEnumerable<norbera.presenter.DataViewModel> items)
		{
			// Every item must be an Appointment; any other view model makes the cast throw.
			variableHandle.FormatMenuItem (items.Select (x => (norbera.presenter.DataViewModels.Appointment) x).ToList ());
		}
 
		public PartitionSite SearchCommand {
			get { return (PartitionSite) View; }
		}

		protected override PartitionSite ExitRegistry ()
		{
			return SearchCommand;
		}
	}
	#endregion
}
