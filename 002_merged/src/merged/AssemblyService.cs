namespace merged
{
	/// <summary>
	/// The licence activation view (EditorDictionary.activationView), as the registration presenter
	/// QueueSite drives it and the activation window controller PackageSettings implements it:
	/// opened for a new activation (title, the application's icon, which ways to activate are
	/// allowed and which buttons show) or on the create-account page.
	/// </summary>
	public interface AssemblyService
	{
		void ToggleRegistry(string windowTitle, ContextList initTabState, bool allowOnline, bool allowOffline, bool showPurchase = true, bool showTrial = false, bool showHelp = true);

		void RemoveSelection(string windowTitle);
	}
}
