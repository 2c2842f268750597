using System;
using norbera.presenter;

namespace merged
{
	/// <summary>
	/// One backup found in a watched folder (PageDictionary) as an entry of the sources list: what
	/// the list shows of it comes from the backup's folder (lastContainer.lastTimer), and opening it
	/// shows its details. Written from its callers (PageDictionary, PaneTable).
	/// </summary>
	public sealed class WindowList : ToolboxQueue
	{
		/// <summary>The backup this entry opens.</summary>
		public readonly EditorType lastContainer;

		public WindowList(EditorType backup)
		{
			lastContainer = backup;
		}

		TextFileTree Backup => lastContainer.lastTimer;

		public bool ready => true;

		public bool attention => false;

		public bool working => false;

		public CommandType source => lastContainer;

		/// <summary>The device's display name, else its name.</summary>
		public string name => lastContainer.sourceName;

		public string subtext => date.ToShortDateString();

		/// <summary>The date of the last backup, else the date of the last run.</summary>
		public DateTime date => Backup.rootAddress ?? Backup.rootKeywords ?? DateTime.MinValue;

		/// <summary>The backups of one device share a group.</summary>
		public string groupKey => Backup.lineSet;

		public ActionScope category => ActionScope.parentReason;

		public MenuSerializer icon => MenuSerializer.userDataHandle;

		/// <summary>
		/// Each read builds a new view model, headed by the device's product type and the backup's
		/// date.
		/// </summary>
		public DetailsVM details => new DetailsVM(null, true, DetailsHeader.CreateBackupHeader(name, Backup.parentReason, date, name, Backup.logInstance, Backup.pathToken, Backup.propStoreDisposed), DeviceToken.aku.BuildDisk, icon);

		public bool DisableGroup() => true;

		/// <summary>
		/// Shows the backup's details in the main view.
		/// </summary>
		public void SaveStore()
		{
			DeviceToken.aku.mainView.AllocateEditor(details);
			DeviceToken.aku.mainView.FreeEmulator = NetworkLayout.userDataList;
		}

		public void ResolvePane()
		{
		}

		public void CloneOutline()
		{
		}
	}
}
