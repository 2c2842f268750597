namespace merged
{
	/// <summary>
	/// The main window's version and licence labels' presenter (DeviceToken.ali): it holds the
	/// view and the licence token; the version label shows the token's version, and the window's
	/// title text follows the licence manager's changes for the registered user.
	/// </summary>
	public sealed class DeploymentSettings
	{
		private TemplateSerializer view;

		/// <summary>
		/// Whether sample data is shown: the preferences' switch, as VectorContext passes it on.
		/// </summary>
		public bool LoadActivity { get; set; }

		public void ToggleRegistry(TemplateSerializer view, StreamProvider token)
		{
			this.view = view;
			view.ToggleVector = token.idAvailable;
			token.ToggleRegistry += (registeredUser, level, paid) => this.view.SaveDisk = registeredUser ?? "";
		}
	}
}
