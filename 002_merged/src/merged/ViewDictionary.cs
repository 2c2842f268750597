using System.Collections.Generic;

namespace merged
{
	/// <summary>
	/// A message as its preview bubble shows it: the text, the attachments, the side it stands on
	/// and its kind.
	/// </summary>
	public interface ViewDictionary
	{
		string Message { get; }

		List<OptionsTable> Attachments { get; }

		bool IsFromMe { get; }

		string MessageType { get; }
	}
}
