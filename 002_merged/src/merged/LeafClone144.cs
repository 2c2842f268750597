/*
 * Defines the shared base for subcommands and one concrete command. ContextSite owns the parsing
 * flow. A subclass builds an OptionSet in its constructor and assigns it to RebuildPath, which
 * adds a help option. CleanConnection then parses the arguments, handles parse errors, help and
 * leftovers, and only after that calls the subclass's DeployProcess. Path helpers resolve input
 * through the shared ConnectionStream and turn DirectoryNotFoundException into a message and a
 * false result. SelectionInfo collects a value, a flag and a repeatable list from its options, and
 * passes itself to the connection once its input passes the checks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace merged
{
    internal abstract class ContextSite
    {
        protected readonly ConnectionStream urlInitialized;

        protected readonly FunctionDesigner userDataHandle;

        private bool childOutput;

        /// <summary>
        /// Stays null until a subclass assigns RebuildPath, and CleanConnection and RebuildBuilder
        /// both need it set.
        /// </summary>
        private Mono.Options.OptionSet idHandle;

        protected Mono.Options.OptionSet RebuildPath
        {
            private get
            {
                return this.idHandle;
            }
            // Every assigned set gains the help option bound to SaveStore, so help can be given
            // after the command name as well as through the constructor flag.
            set
            {
                value.Add(MemoryDesigner.PublishResource(129678), MemoryDesigner.PublishResource(130757), new Action<string>(this.SaveStore));
                this.idHandle = value;
            }
        }

        public abstract string ViewMenu
        {
            get;
        }

        public abstract string DisposeFile
        {
            get;
        }

        protected bool HelpRequested
        {
            get
            {
                return this.childOutput;
            }
            private set
            {
                this.childOutput = value;
            }
        }

        protected ContextSite(ConnectionStream connection, FunctionDesigner output, bool helpRequested)
        {
            this.urlInitialized = connection;
            this.userDataHandle = output;
            this.HelpRequested = helpRequested;
        }

        protected abstract int DeployProcess();

        /// <summary>
        /// Prints the command's usage: a heading built from the group and ViewMenu, the
        /// description, then one line per option, including the added help option.
        /// </summary>
        public void RebuildBuilder(TextWriter writer, string group)
        {
            writer.WriteLine(MemoryDesigner.PublishResource(130810) + group + MemoryDesigner.PublishResource(2564) + this.ViewMenu + MemoryDesigner.PublishResource(130837));
            writer.WriteLine(this.DisposeFile);
            writer.WriteLine();
            writer.WriteLine(MemoryDesigner.PublishResource(130852));
            this.RebuildPath.WriteOptionDescriptions(writer);
        }

        /// <summary>
        /// Reports whether DisableGroup accepts the path. The resolution is done on a local copy.
        /// </summary>
        public bool ToggleActivator(string path)
        {
            string resolved = path;
            if (!this.DisableGroup(ref resolved))
            {
                return false;
            }
            path = resolved;
            return true;
        }

        public int FreeCommand(string value)
        {
            // Only a non-empty, all-digit string is converted, so "42" gives 42, while "-1" or
            // "4a" print an error and give 0. A digit string beyond int range, such as 9999999999,
            // makes Convert.ToInt32 throw OverflowException, which is not caught here.
            if ((value != "") && value.All((char digit) => char.IsDigit(digit)))
            {
                int result = Convert.ToInt32(value);
                return result;
            }
            this.userDataHandle.PublishResource.WriteLine(MemoryDesigner.PublishResource(130893));
            return 0;
        }

        /// <summary>
        /// The order of checks decides the result. A parse error wins over help, and help wins over
        /// leftover words. Only a clean parse with no help and no leftovers reaches DeployProcess.
        /// </summary>
        public int CleanConnection(IEnumerable<string> arguments, string group)
        {
            List<string> source;
            try
            {
                source = this.RebuildPath.Parse(arguments);
            }
            catch (Mono.Options.OptionException ex)
            {
                this.userDataHandle.PublishResource.WriteLine(ex.Message);
                this.RebuildBuilder(this.userDataHandle.PublishResource, group);
                return 1;
            }
            // True when the caller passed help in, or when the help option was just parsed through
            // SaveStore.
            if (this.HelpRequested)
            {
                this.RebuildBuilder(this.userDataHandle.IncreaseFile, group);
                return 0;
            }
            // Parse returns words it did not consume. The first one is reported as unexpected and
            // the command does not run.
            if (source.Any<string>())
            {
                this.userDataHandle.PublishResource.WriteLine(MemoryDesigner.PublishResource(130996) + source.First<string>() + MemoryDesigner.PublishResource(129719));
                this.RebuildBuilder(this.userDataHandle.PublishResource, group);
                return 1;
            }
            return this.DeployProcess();
        }

        /// <summary>
        /// A null path counts as absent and succeeds unchanged, while an empty string is rejected.
        /// Other paths are replaced by the connection's resolved form. Only
        /// DirectoryNotFoundException is caught, so other exceptions reach the caller.
        /// </summary>
        protected bool DisableGroup(ref string path)
        {
            if (path != null)
            {
                if (path != "")
                {
                    try
                    {
                        path = this.urlInitialized.DeleteBitmap(path);
                    }
                    catch (DirectoryNotFoundException ex)
                    {
                        this.userDataHandle.PublishResource.WriteLine(MemoryDesigner.PublishResource(128731) + ex.Message);
                        return false;
                    }
                }
                else
                {
                    this.userDataHandle.PublishResource.WriteLine(MemoryDesigner.PublishResource(131013));
                    return false;
                }
            }
            return true;
        }

        protected bool ResolvePane(ref List<string> paths)
        {
            try
            {
                // ToList forces every lookup inside the try. One failing path therefore abandons
                // the whole mapping and leaves paths unassigned.
                paths = (from path in paths
                select this.urlInitialized.DeleteBitmap(path)).ToList<string>();
            }
            catch (DirectoryNotFoundException ex)
            {
                this.userDataHandle.PublishResource.WriteLine(MemoryDesigner.PublishResource(128731) + ex.Message);
                return false;
            }
            return true;
        }

        private void SaveStore(string value)
        {
            this.HelpRequested = (value != null);
        }
    }
}

namespace merged
{
    /// <summary>
    /// Has three options: one stores Udid, one sets All, and one appends to DeleteBuilder each time
    /// it appears.
    /// </summary>
    internal sealed class SelectionInfo : ContextSite, TextFileSettings, ProjectResolver
    {
        private string rootAddress;

        private bool userDataLength;

        private List<string> managerAvailable = new List<string>();

        public override string ViewMenu
        {
            get
            {
                return MemoryDesigner.PublishResource(16429);
            }
        }

        public override string DisposeFile
        {
            get
            {
                return MemoryDesigner.PublishResource(131313);
            }
        }

        public string Udid
        {
            get
            {
                return this.rootAddress;
            }
            private set
            {
                this.rootAddress = value;
            }
        }

        public bool All
        {
            get
            {
                return this.userDataLength;
            }
            private set
            {
                this.userDataLength = value;
            }
        }

        public List<string> DeleteBuilder
        {
            get
            {
                return this.managerAvailable;
            }
            private set
            {
                this.managerAvailable = value;
            }
        }

        public SelectionInfo(ConnectionStream connection, FunctionDesigner output, bool helpRequested) : base(connection, output, helpRequested)
        {
            Mono.Options.OptionSet optionSet = new Mono.Options.OptionSet();
            optionSet.Add(MemoryDesigner.PublishResource(131532), MemoryDesigner.PublishResource(131547), new Action<string>(this.ListForm));
            optionSet.Add(MemoryDesigner.PublishResource(131570), MemoryDesigner.PublishResource(131581), new Action<string>(this.ResolveProject));
            optionSet.Add(MemoryDesigner.PublishResource(131114), MemoryDesigner.PublishResource(131143), new Action<string>(this.OpenServer));
            this.RebuildPath = optionSet;
        }

        /// <summary>
        /// Requires at least one target: a Udid, a list entry or the All flag. For example, no
        /// options at all prints an error and usage and returns 1.
        /// </summary>
        protected override int DeployProcess()
        {
            if (this.Udid == null)
            {
                if (!this.DeleteBuilder.Any<string>())
                {
                    if (!this.All)
                    {
                        this.userDataHandle.PublishResource.WriteLine(MemoryDesigner.PublishResource(131362));
                        // The group token here is the same one QuoteBookmark uses to reach this
                        // command, so the usage heading matches how it was invoked.
                        this.RebuildBuilder(this.userDataHandle.PublishResource, MemoryDesigner.PublishResource(16021));
                        return 1;
                    }
                }
            }
            // The field is passed by ref, so on success the list entries are replaced by their
            // resolved forms before the connection sees this object.
            if (!this.ResolvePane(ref this.managerAvailable))
            {
                return 1;
            }
            // Hands this object to the connection, which can read Udid, All and DeleteBuilder, and
            // returns whatever result it gives.
            return this.urlInitialized.UncheckEditor(this);
        }

        private void ListForm(string value)
        {
            this.Udid = value;
        }

        private void ResolveProject(string value)
        {
            this.All = (value != null);
        }

        private void OpenServer(string value)
        {
            this.DeleteBuilder.Add(value);
        }
    }
}
