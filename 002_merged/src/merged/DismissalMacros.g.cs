using CoreGraphics;
using AppKit;
using Foundation;

namespace merged
{
internal sealed class NodeSettings: PluginToken
	{

		public NodeSettings()
		{

		}

		public void FormatMenuItem(double first, double second)
		{
			System.Diagnostics.Process.Start(string.Format(WindowSite.FormatMenuItem(142454), first, second));
		}

	}
}
