using System;
using System.IO;
using System.Linq;

namespace merged
{
    /// <summary>
    /// Base of another version's console commands (the backup, extract and get-file commands, OutlineHelper,
    /// LineSettings). It holds the service the command hands itself to (cah), the console (cai) and the option
    /// set, and does the work of the program's ContextSite in that version's names.
    /// </summary>
    internal abstract partial class PathStack
    {
        protected readonly ViewSite cah;

        protected readonly ResourceCollection cai;

        private Mono.Options.OptionSet options;

        protected PathStack(ViewSite site, ResourceCollection console, bool helpRequested)
        {
            this.cah = site;
            this.cai = console;
            this.HelpRequested = helpRequested;
        }

        protected bool HelpRequested { get; private set; }

        /// <summary>
        /// Set once by each command, after its own options; the help option is added here.
        /// </summary>
        protected Mono.Options.OptionSet GenerateConfig
        {
            private get
            {
                return this.options;
            }
            set
            {
                value.Add("h|help", "Show this help.", v => this.HelpRequested = v != null);
                this.options = value;
            }
        }

        public abstract string ToggleRegistry { get; }

        public abstract string BuildDisk { get; }

        protected abstract int EditMenuItem();

        /// <summary>
        /// Writes the command's usage line, its description and its options.
        /// </summary>
        public void RemoveDomain(TextWriter writer, string group)
        {
            writer.WriteLine("Usage: " + group + " " + this.ToggleRegistry + " [OPTIONS]");
            writer.WriteLine(this.BuildDisk);
            writer.WriteLine();
            writer.WriteLine("Options:");
            this.GenerateConfig.WriteOptionDescriptions(writer);
        }

        /// <summary>
        /// Non-empty all-digit text gives its number; anything else is reported and gives 0.
        /// </summary>
        public int fjw(string value)
        {
            if (value != "" && value.All(char.IsDigit))
            {
                return Convert.ToInt32(value);
            }
            this.cai.BuildDisk.WriteLine("Not a number: " + value);
            return 0;
        }
    }
}
