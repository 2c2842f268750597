namespace merged
{
	/// <summary>
	/// The presenter of the main window's iCloud reminder (DirectoryList.aly, which that version
	/// named FunctionAttribute, here the delegate type): the box shows until its close image is
	/// clicked, which hides it. Written from its caller.
	/// </summary>
	public sealed class ICloudReminderPresenter
	{
		ICloudReminderView view;

		public void ToggleRegistry(ICloudReminderView reminderView)
		{
			view = reminderView;
			view.CloseClicked += () => view.Hidden = true;
		}
	}
}
