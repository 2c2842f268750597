using norbera.presenter;

namespace merged
{
	/// <summary>
	/// Written from its subclass ToolboxLoader and AspectEventArgs, which tests record models
	/// against it: the base of a chat message model, its sender (Actor) and the chat it belongs
	/// to (Group, IsGroupChat). The program's Sms does not derive from it.
	/// </summary>
	public abstract class RegistryDictionary : DataViewModel
	{
		public string Actor { get; set; }

		public abstract bool IsGroupChat { get; }

		public abstract string Group { get; set; }
	}
}
