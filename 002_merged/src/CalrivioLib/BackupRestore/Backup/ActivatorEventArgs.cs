/*
 * Holds the parsed command-line options for a backup command: the constructor registers udid and
 * retry options whose callbacks fill Udid and TimeString. EditMenuItem, run after parsing, checks
 * these values and passes the whole object to cah.SaveAction. The retry count falls back to the
 * shared static cbd when no retry option was given. Derived commands such as BitmapStream reuse
 * this flow and only supply the Type string and the ToggleRegistry and BuildDisk names, which are
 * null here.
 */
using System;
using Mono.Options;
using Foundation;
using merged;
namespace CalrivioLib.BackupRestore.Backup
{
    internal class ActivatorEventArgs : PathStack
    {
        private string udid;

        private string timeString;

        private int time;

        private string type;

        public readonly PcitureSite cbe = new PcitureSite();

        public ActivatorEventArgs(ViewSite site, ResourceCollection console, bool exit, string type) : base(site, console, exit)
        {
            // Type is fixed at construction; nothing in this class changes it afterwards.
            this.Type = type;
            OptionSet optionSet = new OptionSet();
            optionSet.Add("u:|udid:", "UDID of the target iOS device. (required)", delegate(string col)
            {
                this.SetUdid(col);
            });
            optionSet.Add("e:|retry:", "(optional) How many time to retry, before quit with error message. (default: 10.)", delegate(string col)
            {
                this.SetTimeString(col);
            });
            // Handing the option set to the base is what lets parsed arguments reach the setters
            // registered above.
            base.GenerateConfig = optionSet;
        }

        /// <summary>
        /// Default retry count of 10, matching the help text. It is static and writable, so
        /// ActivityType and PageContext read this same value, and a change here affects all three
        /// commands.
        /// </summary>
        public static int cbd = 10;

        public static string activeColor = "EnRT_Backup";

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
            private set
            {
                this.time = value;
            }
        }

        public override string ToggleRegistry
        {
            get
            {
                return null;
            }
        }

        public override string BuildDisk
        {
            get
            {
                return null;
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

        protected override int EditMenuItem()
        {
            // Without a UDID the command prints the error and the backup usage text, then returns
            // exit code 1 before anything else runs.
            if (this.Udid == null)
            {
                this.cai.BuildDisk.WriteLine("You must provide an UDID, to continue.");
                base.RemoveDomain(this.cai.BuildDisk, "backup --help");
                return 1;
            }
            // With no retry option the count is cbd (10); otherwise the text goes through
            // base.fjw, and a result of 0 ends the command with code 1 and no further message
            // here.
            this.Time = ((this.TimeString != null) ? base.fjw(this.TimeString) : ActivatorEventArgs.cbd);
            if (this.Time == 0)
            {
                return 1;
            }
            // The value SaveAction returns becomes the command's exit code.
            return this.cah.SaveAction(this);
        }

        private void SetUdid(string value)
        {
            this.Udid = value;
        }

        private void SetTimeString(string value)
        {
            this.TimeString = value;
        }
    }
}
