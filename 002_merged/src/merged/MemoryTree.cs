/*
 * Casts a BitmapManager to DockingPaneHelper, giving null when it is not one.
 */
namespace merged
{
	internal static class MemoryTree
	{
		public static DockingPaneHelper FormatMenuItem(this BitmapManager a)
		{
			return a as DockingPaneHelper;
		}
	}
}
