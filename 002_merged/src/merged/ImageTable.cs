using System;

namespace merged
{
	/// <summary>
	/// The contact-support window's presenter (DeviceToken.alh): it holds the view and answers its
	/// links, e-mail to support and the licence status (the licence presenter's action). ToggleRegistry()
	/// shows the window with the product's name, its icon and the details that support asks for.
	/// </summary>
	public sealed class ImageTable
	{
		private ConfigTable view;
		private Action showLicence;

		public void ToggleRegistry(ConfigTable view, Action showLicence)
		{
			this.view = view;
			this.showLicence = showLicence;
			view.action = OnLink;
		}

		public void ToggleRegistry()
		{
			view.SearchTextFile(EditorOptions.AppLongName, EditorOptions.AppIcon, AssistantType.FormatAction());
		}

		private void OnLink(EditorEditor link)
		{
			switch (link)
			{
				case EditorEditor.idHandle:
					ControlDictionary.QuoteBookmark("mailto:" + EditorOptions.SupportEmail);
					break;
				case EditorEditor.urlInitialized:
					showLicence();
					break;
			}
		}
	}
}
