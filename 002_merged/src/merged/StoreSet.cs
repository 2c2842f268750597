using System;
using QueueAttribute = norbera.services.QueueAttribute;

namespace merged
{
	/// <summary>
	/// The progress sheet of a long run (an export, a download), as the main window hands it out
	/// (TemplateSerializer.SelectDisk): its title, status line and two detail lines, the progress
	/// fraction, its state, and the event raised when its cancel button is pressed.
	/// </summary>
	public interface StoreSet
	{
		/// <summary>Raised when the user cancels the run.</summary>
		event Action rootAddress;

		/// <summary>The sheet's title.</summary>
		string UpdateFunction { set; }

		/// <summary>The status line.</summary>
		string CloseEditor { set; }

		/// <summary>Whether the sheet is shown.</summary>
		bool CloseConfig { set; }

		/// <summary>Whether the run may still be cancelled.</summary>
		bool SearchToolbar { set; }

		/// <summary>Whether the finished run's files may be shown.</summary>
		bool SelectFile { set; }

		/// <summary>The progress, 0 to 1.</summary>
		float JoinSelection { set; }

		/// <summary>The state the sheet shows (running, done, failed).</summary>
		QueueAttribute JoinWindow { set; }

		/// <summary>The kinds of items the run works on.</summary>
		string[] AttachClient { set; }

		/// <summary>The entry of AttachClient's list that is chosen.</summary>
		int CloneToolbox { set; }

		/// <summary>Sets the two detail lines under the status line.</summary>
		void UncheckSelection (string title, string details);

		/// <summary>Runs the action once the sheet has been closed.</summary>
		void ReplacePartition (Action closed);

		/// <summary>Closes the sheet.</summary>
		void OpenPlugin ();
	}
}
