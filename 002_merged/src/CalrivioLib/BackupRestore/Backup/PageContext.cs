/*
 * Parses options for a multi-file backup command and passes itself to cah.EnableStore. The
 * constructor wires the udid, force and retry options. EditMenuItem requires a UDID unless the
 * force flag has set cancelHandle. It then resolves the retry count against ActivatorEventArgs.cbd
 * and sets ConnectionType before the hand-off. Nothing in this class sets Wifi or Usb, and each
 * run overwrites Time and ConnectionType.
 */
using Mono.Options;
using Foundation;
using merged;
namespace CalrivioLib.BackupRestore.Backup
{
    internal sealed class PageContext : PathStack
    {
        private string udid;

        private bool wifi;

        private bool usb;

        private string timeString;

        private int time;

        private ReferenceProvider connectionType;

        public readonly PcitureSite cbm = new PcitureSite();

        /// <summary>
        /// Set only by the force option; when true, a missing UDID no longer stops EditMenuItem, so
        /// the run goes on with Udid null.
        /// </summary>
        public bool cancelHandle;

        public PageContext(ViewSite site, ResourceCollection console, bool exit) : base(site, console, exit)
        {
            OptionSet optionSet = new OptionSet();
            optionSet.Add("u:|udid:", "UDID of the target iOS device. (required)", delegate(string col)
            {
                this.SetUdid(col);
            });
            // The option takes no value, so its callback fires whenever the flag appears.
            optionSet.Add("f|force", "(optional) Force backup processing.", delegate(string col)
            {
                this.SetForce(col);
            });
            optionSet.Add("e:|retry:", "(optional) How many time to retry, before quit with error message. (default: 10.)", delegate(string col)
            {
                this.SetTimeString(col);
            });
            base.GenerateConfig = optionSet;
        }

        public override string ToggleRegistry
        {
            get
            {
                return "EnRT_BackupFiles";
            }
        }

        public override string BuildDisk
        {
            get
            {
                return "ExtractBackupFiles";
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

        public int Time
        {
            get
            {
                return this.time;
            }
            set
            {
                this.time = value;
            }
        }

        public ReferenceProvider ConnectionType
        {
            get
            {
                return this.connectionType;
            }
            set
            {
                this.connectionType = value;
            }
        }

        protected override int EditMenuItem()
        {
            // Both conditions must hold to stop the command: no UDID and no force flag. For
            // example, '-f' alone gets past this check.
            if (this.Udid == null)
            {
                if (!this.cancelHandle)
                {
                    this.cai.BuildDisk.WriteLine("You must provide an UDID, to continue.");
                    base.RemoveDomain(this.cai.BuildDisk, "backup --help");
                    return 1;
                }
            }
            // An absent retry text yields cbd, which defaults to 10. Given text goes through
            // base.fjw, and a 0 from it returns 1 without a message here.
            this.Time = ((this.TimeString != null) ? base.fjw(this.TimeString) : ActivatorEventArgs.cbd);
            if (this.Time == 0)
            {
                return 1;
            }
            // ConnectionType is reset to userDataList on every run, replacing any value set
            // through the public setter.
            this.ConnectionType = ReferenceProvider.userDataList;
            // EnableStore's return value is passed straight back as the exit code.
            return this.cah.EnableStore(this);
        }

        private void SetUdid(string value)
        {
            this.Udid = value;
        }

        private void SetForce(string value)
        {
            // The argument is ignored; any call to this method marks the force flag.
            this.cancelHandle = true;
        }

        private void SetTimeString(string value)
        {
            this.TimeString = value;
        }
    }
}
