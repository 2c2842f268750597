using System;
using System.Threading;
using norbera.presenter;
using norbera.presenter.Data;

namespace merged
{
	/// <summary>
	/// One watch paired with the device of an opened backup, as an entry of the sources list
	/// (DirectoryScope announces one for each watch it finds). Its source is the wrapper that lists
	/// only what belongs to the watch; what the list shows of it comes from the watch's record.
	/// Written from its caller on the program's entry contract, after another version's watch
	/// entry (merged/IconDesigner.cs).
	/// </summary>
	public sealed class ActionInvoker : ToolboxQueue
	{
		readonly DatabaseProvider<WatchData> item;

		/// <summary>The entry of the backup the watch was found in.</summary>
		public readonly ToolboxQueue owner;

		public ActionInvoker(DatabaseProvider<WatchData> item, ToolboxQueue owner)
		{
			this.item = item;
			this.owner = owner;
		}

		WatchData Watch => item.info;

		public bool ready => true;

		public bool attention => false;

		public bool working => false;

		public CommandType source => item.ToggleRegistry;

		public string name => Watch.Name;

		public string subtext => date.ToShortDateString();

		/// <summary>The day the watch was paired.</summary>
		public DateTime date => Watch.Paired;

		/// <summary>Entries sharing a folder GUID group together.</summary>
		public string groupKey => Watch.FolderGUID;

		/// <summary>A watch stands with the kind of backup it was found in.</summary>
		public ActionScope category => owner.category;

		public MenuSerializer icon => default(MenuSerializer);

		/// <summary>
		/// Each read builds a new view model from the watch's record, headed by its name, system
		/// version and pairing date.
		/// </summary>
		public DetailsVM details => new DetailsVM(null, true, DetailsHeader.CreateBackupHeader(name, Watch.SystemVersion, date, name, Watch.SystemVersion, false, false), DeviceToken.aku.BuildDisk, icon)
		{
			{ "extraction_details_system_version", Watch.SystemVersion, null, null, null },
			{ "extraction_details_imei", Watch.IMEI, null, null, null },
			{ "extraction_details_device_name", Watch.Name, null, null, null },
			{ "extraction_details_serial_number", Watch.Serial, null, null, null },
			{ "extraction_details_id", Watch.FolderGUID, null, null, null }
		};

		public bool DisableGroup() => true;

		/// <summary>
		/// Shows the watch's details and loads its data into the panels, the folder named after
		/// the backup it was found in.
		/// </summary>
		public void SaveStore()
		{
			ToolboxProvider.ToggleRegistry(source, DeviceToken.aku, details, owner.source.sourceName + " Data", LoadData);
		}

		public void ResolvePane()
		{
		}

		public void CloneOutline()
		{
		}

		void LoadData(CancellationToken token)
		{
			ToolboxProvider.ToggleRegistry(source, key => DeviceToken.aku.uiFactory.PublishResource(QueueInfo.urlInitialized, key), token);
			DeviceToken.aku.mainView.SplitStore = DeviceStack.idHandle;
			DeviceToken.aku.mainView.SaveNetwork(false, null);
		}
	}
}
