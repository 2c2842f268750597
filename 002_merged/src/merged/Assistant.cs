using System;
using System.Data;

namespace merged
{
	/// <summary>
	/// The user interface that the host program injects into the crash reporter's service: its
	/// clipboard, message view, platform services and SQLite opener.
	/// </summary>
	public interface Assistant
	{
		AppClipboard clipboard { get; }
		OptionsInvoker messageView { get; }
		LineSite platform { get; }
		Func<string, IDbConnection> openSqliteDatabase { get; }
	}
}
