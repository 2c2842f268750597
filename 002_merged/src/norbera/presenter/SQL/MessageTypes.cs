namespace norbera.presenter.DataViewModels
{
	public enum WeChatMessageType
	{
		Unknown = -1,
		Text = 1,
		Image = 3,
		/// <summary>
		/// The values are explicit and not in numeric order, so new members must carry their own
		/// numbers rather than rely on position.
		/// </summary>
		Video = 62,
		Location = 48,
		Contact = 42,
		VoiceMessage = 34,
		Call = 50,
		Emoji = 47,
		System = 10000
	}

	public enum WhatsAppMessageType
	{
		Unknown = -1,
		/// <summary>
		/// Numbering is implicit, so Text is 0 and ExternalApp is 7. Inserting a member would
		/// renumber everything after it.
		/// </summary>
		Text,
		Image,
		Video,
		Audio,
		VCard,
		Location,
		GroupEvent,
		ExternalApp
	}

}
