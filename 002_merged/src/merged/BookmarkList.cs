using QueueAttribute = norbera.services.QueueAttribute;

namespace merged
{
	/// <summary>
	/// The message view of the UI host (AddinLayout.message), as SolutionToken implements it: a
	/// message with its panels, and the configuration window.
	/// </summary>
	public interface BookmarkList
	{
		void JoinCommand();

		EmulatorService PublishResource(string exec, string name, string[] labels, BitmapEditor.DockingPaneInvoker[] panels, QueueAttribute stacktrace);
	}
}
