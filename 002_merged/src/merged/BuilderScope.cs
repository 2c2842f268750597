using System;

namespace merged
{
	/// <summary>
	/// The diagnostic log: a caller hands in a callback that writes its line through the writer it
	/// is given, so nothing is formatted while logging is off (see BitmapTree).
	/// </summary>
	public interface BuilderScope
	{
		void FormatMenuItem(Action<ComponentCollection> callback);
	}
}
