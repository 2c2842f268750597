using System;
using System.Collections.Generic;

namespace merged
{
	/// <summary>
	/// A chat message model of any messenger, as the message views and exports read it.
	/// </summary>
	public interface PackageStack
	{
		string Id { get; }

		string Actor { get; }

		DateTime Date { get; }

		string Message { get; }

		string State { get; }

		string Group { get; }

		bool IsFromMe { get; }

		List<OptionsTable> Attachments { get; }

		string MessageType { get; }
	}
}
