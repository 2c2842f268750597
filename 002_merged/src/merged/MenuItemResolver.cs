namespace merged
{
	/// <summary>
	/// The program's data views (DeviceToken hands them on at start-up): every backup that is
	/// opened is handed to each of them in turn (ToolboxProvider).
	/// </summary>
	public static class MenuItemResolver
	{
		public static BookmarkSite[] zu = new BookmarkSite[0];

		public static void ToggleRegistry(AddinLayout layout, BookmarkSite[] dataViews)
		{
			zu = dataViews;
		}
	}
}
