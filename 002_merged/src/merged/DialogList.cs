namespace merged
{
	/// <summary>
	/// One message of a conversation, as the message list shows it.
	/// </summary>
	public interface DialogList : OptionsType, OptionsResolver
	{
		bool IsGroupChat { get; }

		/// <summary>The sender; the message list sets it on the messages it makes (ConnectionTree).</summary>
		new string Actor { get; set; }

		/// <summary>The message's place in a reply thread, null outside one.</summary>
		ReferenceEventArgs ThreadInfo { get; set; }
	}
}
