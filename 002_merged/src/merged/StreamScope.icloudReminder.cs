namespace merged
{
	/// <summary>
	/// The main window's iCloud reminder box (boxReminder, closed by imgCloseReminder) as the
	/// view TemplateSerializer.icloudReminder hands its presenter (DirectoryList.aly).
	/// </summary>
	partial class StreamScope : ICloudReminderView
	{
		public ICloudReminderView icloudReminder {
			get { return this; }
		}

		event ContextEventArgs ICloudReminderView.CloseClicked {
			add { imgCloseReminder.urlInitialized += value; }
			remove { imgCloseReminder.urlInitialized -= value; }
		}

		bool ICloudReminderView.Hidden {
			set { SelectionTable.DeleteBitmap(() => boxReminder.Hidden = value); }
		}
	}
}
