using System;
using QueueAttribute = norbera.services.QueueAttribute;

namespace merged
{
	/// <summary>
	/// The progress sheet of a long run (an export, a download), as the main window hands it out
	/// (TemplateSerializer.SelectDisk; CleanMyPhone.SolutionScope implements it): its status line
	/// and two detail lines, the progress, its steps and state, and the event raised when the run
	/// is cancelled.
	/// </summary>
	public interface StoreSet
	{
		/// <summary>Raised when the user cancels the run.</summary>
		event Action rootAddress;

		/// <summary>The text of the sheet's button while the run can be cancelled.</summary>
		string UpdateFunction { set; }

		/// <summary>The status line, also the sheet's window title.</summary>
		string CloseEditor { set; }

		/// <summary>Whether the progress is indeterminate (no fraction is known).</summary>
		bool CloseConfig { set; }

		/// <summary>Whether the run may still be cancelled.</summary>
		bool SearchToolbar { set; }

		/// <summary>Set once the run is over: the button then closes the sheet and runs the ReplacePartition actions.</summary>
		bool SelectFile { set; }

		/// <summary>The progress, 0 to 1; a larger value shows it full.</summary>
		float JoinSelection { set; }

		/// <summary>The state the sheet's icon shows (cancelled, done, mixed, failed).</summary>
		QueueAttribute JoinWindow { set; }

		/// <summary>The steps of the run, shown as a step bar when there are two or more.</summary>
		string[] AttachClient { set; }

		/// <summary>The step of AttachClient's list that the run is at.</summary>
		int CloneToolbox { set; }

		/// <summary>Sets the two detail lines under the status line.</summary>
		void UncheckSelection (string title, string details);

		/// <summary>Runs the action when the finished run's sheet is closed.</summary>
		void ReplacePartition (Action closed);

		/// <summary>Closes the sheet.</summary>
		void OpenPlugin ();
	}
}
