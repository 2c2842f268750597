using System.Collections.Generic;

namespace merged
{
	/// <summary>
	/// The platform's screen information (EditorOptions.Platform) that AssistantType reports at
	/// start: the number of screens, each screen's resolution as text, and the current screen's
	/// horizontal and vertical DPI.
	/// </summary>
	public interface EditorInvoker
	{
		int NumberOfScreens { get; }

		IEnumerable<string> ScreensResolution { get; }

		double[] currentScreenDPI { get; }
	}
}
