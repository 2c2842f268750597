namespace merged
{
	/// <summary>
	/// The about window's presenter (DeviceToken.ale): it holds the view and hears the licence
	/// manager's changes for the registered user; ToggleRegistry() (the main window's about item)
	/// shows the view with the application's icon, name and version, the product's page that the
	/// licence token names, and that user.
	/// </summary>
	public sealed class StreamEditor
	{
		private norbera.services.SelectionResolver view;
		private string user;

		public void ToggleRegistry(norbera.services.SelectionResolver view)
		{
			this.view = view;
			AssistantType.eig.ToggleRegistry += (registeredUser, level, paid) => user = registeredUser;
		}

		public void ToggleRegistry()
		{
			view.SearchTextFile(EditorOptions.AppIcon, EditorOptions.AppLongName, AssistantType.eig.idAvailable, AssistantType.eig.variableMap, user);
		}
	}
}
