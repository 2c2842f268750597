using System;

namespace merged
{
	/// <summary>
	/// What the crash reporter is set up with (EditorOptions.FormatMenuItem): the thread
	/// handler, the message view used when the program's own one fails, and the report URLs and
	/// user agent, read at each call.
	/// </summary>
	public interface ActivityCollection
	{
		RegistryScope threadHandler { get; }
		LineList messageFallback { get; }
		Func<string> errorUrl { get; }
		Func<string> dumpUrl { get; }
		Func<string> userAgent { get; }
	}
}
