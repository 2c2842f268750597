namespace merged
{
	/// <summary>
	/// The service that the host program hands to EditorOptions: support e-mail, application
	/// name and icon, and the injected user interface. Its callers name it LineService, the name
	/// of the program's stream-source interface (LineService.cs).
	/// </summary>
	public interface AppService
	{
		string emailSupport { get; }
		string appLongName { get; }
		ContextList appIcon { get; }
		Assistant injectedUI { get; }
	}
}
