using System;
using System.Linq;

namespace merged
{
	/// <summary>
	/// The message that the program hands to its message view (ToolbarAttribute in window mode,
	/// the console view of ServerResolver): a title, a text, an optional detail text, an icon
	/// kind and the buttons. It shares its name with the accessor pair of DiskQueue.cs.
	/// </summary>
	public sealed partial class DiskQueue
	{
		public string uriList;
		public string versionInstance;
		public string variableHandle;
		public VectorContext duq;
		public QueueSettings[] dur = new QueueSettings[0];

		public DiskQueue()
		{
		}

		public DiskQueue(string title, string message, VectorContext? icon, string[] buttons, QueueSettings.DialogDictionary[] kinds)
		{
			uriList = title;
			versionInstance = message;
			duq = icon ?? 0;
			if (buttons != null)
				dur = buttons.Select((text, i) => new QueueSettings(text, kinds == null ? QueueSettings.DialogDictionary.variableHandle : kinds [i])).ToArray();
		}

		/// <summary>
		/// The usual pair: the first button, and a cancel button unless its text is null.
		/// </summary>
		public static QueueSettings[] FormatMenuItem(string first, string cancel)
		{
			if (cancel == null)
				return new[] { new QueueSettings(first, QueueSettings.DialogDictionary.variableHandle) };
			return new[] { new QueueSettings(first, QueueSettings.DialogDictionary.variableHandle), new QueueSettings(cancel, QueueSettings.DialogDictionary.versionInstance) };
		}
	}
}
