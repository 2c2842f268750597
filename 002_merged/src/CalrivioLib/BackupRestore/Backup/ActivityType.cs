/*
 * Parses options for a single-file backup command and forwards them to cah.BatchBuildPackage. The
 * constructor wires the udid, retry and backup-path options to their setters. EditMenuItem then
 * checks the UDID and resolves the retry count against ActivatorEventArgs.cbd. It also fills
 * connectionType and Type itself before the hand-off, so any values set earlier for those two are
 * overwritten. No option sets Wifi or Usb, and nothing in this class assigns them.
 */
using System;
using Mono.Options;
using merged;
namespace CalrivioLib.BackupRestore.Backup
{
	internal sealed class ActivityType : PathStack
	{
		public ActivityType(ViewSite site, ResourceCollection console, bool exit) : base(site, console, exit)
		{
			OptionSet optionSet = new OptionSet();
			optionSet.Add("u:|udid:", "UDID of the target iOS device. (required)", delegate(string col)
			{
				this.SetUdid(col);
			});
			optionSet.Add("e:|retry:", "(optional) How many time to retry, before quit with error message. (default: 10.)", delegate(string col)
			{
				this.SetTimeString(col);
			});
			// The trailing colon makes the value optional, so BackupPath stays null when the
			// option is absent or given without a value.
			optionSet.Add("b|backup-path:", "(optional) backup path of files on PC.", delegate(string col)
			{
				this.SetBackupPath(col);
			});
			base.GenerateConfig = optionSet;
		}

		/// <summary>
		/// Fixed names reported to the base class, where ActivatorEventArgs returns null for both.
		/// </summary>
		public override string ToggleRegistry
		{
			get
			{
				return "EnRT_BackupFile";
			}
		}

		public override string BuildDisk
		{
			get
			{
				return "GetFile";
			}
		}

		public string Udid
		{
			get
			{
				return this.udid;
			}
			set
			{
				this.udid = value;
			}
		}

		public bool Wifi
		{
			get
			{
				return this.wifi;
			}
			set
			{
				this.wifi = value;
			}
		}

		public bool Usb
		{
			get
			{
				return this.usb;
			}
			set
			{
				this.usb = value;
			}
		}

		public string TimeString
		{
			get
			{
				return this.timeString;
			}
			set
			{
				this.timeString = value;
			}
		}

		public string BackupPath
		{
			get
			{
				return this.backupPath;
			}
			set
			{
				this.backupPath = value;
			}
		}

		public int Time
		{
			get
			{
				return this.time;
			}
			private set
			{
				this.time = value;
			}
		}

		public string Type
		{
			get
			{
				return this.type;
			}
			set
			{
				this.type = value;
			}
		}

		public ReferenceProvider connectionType
		{
			get
			{
				return this.connection;
			}
			set
			{
				this.connection = value;
			}
		}

		protected override int EditMenuItem()
		{
			if (this.Udid == null)
			{
				this.cai.BuildDisk.WriteLine("You must provide an UDID, to continue.");
				base.RemoveDomain(this.cai.BuildDisk, "backup --help");
				return 1;
			}
			// Same retry rule as ActivatorEventArgs: missing text gives 10 through cbd, and a 0
			// from fjw exits with code 1.
			this.Time = ((this.TimeString != null) ? base.fjw(this.TimeString) : ActivatorEventArgs.cbd);
			if (this.Time == 0)
			{
				return 1;
			}
			this.connectionType = ReferenceProvider.userDataList;
			// Type is reassigned from PartitionFactory.ToggleRegistry on every run, replacing any
			// earlier value.
			this.Type = PartitionFactory.ToggleRegistry(24443);
			// BatchBuildPackage receives this object with the fields set above, and its result is
			// the exit code.
			return this.cah.BatchBuildPackage(this);
		}

		private void SetUdid(string value)
		{
			this.Udid = value;
		}

		private void SetTimeString(string value)
		{
			this.TimeString = value;
		}

		private void SetBackupPath(string value)
		{
			this.BackupPath = value;
		}

		private string udid;

		private bool wifi;

		private bool usb;

		private string timeString;

		private string backupPath = null;

		private int time;

		private string type;

		private ReferenceProvider connection;

		public readonly PcitureSite cbr = new PcitureSite();
	}
}
