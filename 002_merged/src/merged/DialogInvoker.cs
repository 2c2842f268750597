using System;
using System.Collections.Generic;

namespace merged
{
	/// <summary>
	/// The settings-backed AssistantToken that Main builds over Settings.plist: each value is
	/// looked up by its key through the resource function, at the time it is read.
	/// </summary>
	public sealed class DialogInvoker : AssistantToken
	{
		readonly Func<string, string> resource;

		public DialogInvoker(Func<string, string> resource)
		{
			this.resource = resource;
		}

		public string FormatMenuItem
		{
			get { return resource("appLongName"); }
		}

		public string ConnectLine
		{
			get { return resource("versionLabel"); }
		}

		public IEnumerable<string> NavigateDisk
		{
			get { return new[] { resource("backupLocation") }; }
		}
	}
}
