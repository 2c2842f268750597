using System;

namespace merged
{
	/// <summary>
	/// The message view: shows a DiskQueue and returns the index of the button pressed (with
	/// the typed text for a password prompt); CheckPage hands it the application's icon.
	/// </summary>
	public interface OptionsInvoker
	{
		int FormatMenuItem(DiskQueue message);

		Tuple<int, string> ConnectLine(DiskQueue message);

		void CheckPage(ContextList icon);
	}
}
