using System;

namespace merged
{
	/// <summary>
	/// Stand-in written from its callers (ServerInvoker, the voicemail details delegate): one
	/// voicemail row, titled by its date, with the caller's name and number.
	/// </summary>
	public sealed class WindowContext : ActivatorInvoker
	{
		public WindowContext(int imageIndex, string date, string contact, string number, TimeSpan duration, Func<OutlineTable> lockMap)
			: base(imageIndex, date, duration, lockMap)
		{
			Contact = contact;
			Number = number;
		}

		public string Contact { get; }

		public string Number { get; }
	}

	/// <summary>
	/// Stand-in written from its callers (DatabaseDesigner, the recordings delegate): one
	/// voice-memo row with its date.
	/// </summary>
	public sealed class StreamOptions : ActivatorInvoker
	{
		public StreamOptions(int imageIndex, string date, string title, TimeSpan duration, Func<OutlineTable> lockMap)
			: base(imageIndex, title, duration, lockMap)
		{
			Date = date;
		}

		public string Date { get; }
	}
}
