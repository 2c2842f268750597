namespace merged
{
	/// <summary>
	/// One message of a conversation, as the message list shows it.
	/// </summary>
	public interface DialogList : OptionsType, OptionsResolver
	{
		bool IsGroupChat { get; }
	}
}
