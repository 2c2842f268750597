namespace merged
{
	/// <summary>
	/// The iCloud reminder box of the main window (TemplateSerializer.icloudReminder, the
	/// window's boxReminder with its close image imgCloseReminder), as its presenter
	/// ICloudReminderPresenter drives it. Written from its callers.
	/// </summary>
	public interface ICloudReminderView
	{
		/// <summary>
		/// Raised when the close image is clicked.
		/// </summary>
		event ContextEventArgs CloseClicked;

		/// <summary>
		/// Hides (true) or shows the reminder box.
		/// </summary>
		bool Hidden { set; }
	}
}
