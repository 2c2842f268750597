namespace merged
{
	/// <summary>
	/// The main window's expert-mode view (the backup's file browser), as the window hands it on.
	/// </summary>
	public interface PluginInvoker
	{
		void ViewMenu(bool showSpinner);

		void CloseComponent();

		void ExitGroup(SolutionInfo[] container);
	}
}
