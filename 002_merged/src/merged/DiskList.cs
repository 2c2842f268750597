/*
 * Parses the top-level command line and routes it. It drops the first argument, reads two flags,
 * then sends the remaining words to one of two command groups, or prints usage text. Each group is
 * a fixed list of ContextSite commands matched by ViewMenu. The connection and output objects
 * given to the constructor are passed unchanged to every command created, together with the help
 * flag. The result is 0 for the first flag's output or a requested listing, the chosen command's
 * own result once one is found, and 1 for unknown or missing input. Text goes to IncreaseFile when
 * asked for and to PublishResource when printed because of an error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using XamarinComponentManager;

namespace merged
{
    /// <summary>
    /// Keeps no state besides its two collaborators, so every call builds its command lists afresh.
    /// </summary>
    internal sealed class DiskList
    {
        private readonly ConnectionStream urlInitialized;

        private readonly FunctionDesigner userDataHandle;

        public DiskList(ConnectionStream connection, FunctionDesigner output)
        {
            this.urlInitialized = connection;
            this.userDataHandle = output;
        }

        public int DisposeOutline(string[] args)
        {
            // The first element is dropped before parsing, so option and word matching start at
            // the second argument.
            args = args.Skip(1).ToArray<string>();
            bool showHelp = false;
            bool flag = false;
            bool showVersion = false;
            Mono.Options.OptionSet optionSet = new Mono.Options.OptionSet();
            // Each flag becomes true only when its option is present. Parse strips the recognized
            // options and returns the leftovers, so the checks below see only positional words.
            optionSet.Add(MemoryDesigner.PublishResource(122112), new Action<string>(value => showVersion = (value != null)));
            optionSet.Add(MemoryDesigner.PublishResource(129678), new Action<string>(value => showHelp = (value != null)));
            args = optionSet.Parse(args).ToArray<string>();
            // This check comes first, so the first flag returns 0 even when other words follow it.
            if (showVersion)
            {
                this.userDataHandle.IncreaseFile.WriteLine(AssistantType.eig.fontAvailable + MemoryDesigner.PublishResource(2564) + AssistantType.eig.idAvailable);
                return 0;
            }
            // A leading help word acts like the help option and may be followed by a group word,
            // so help can be asked for a whole group or one command.
            if (args.FirstOrDefault<string>() == MemoryDesigner.PublishResource(129691))
            {
                args = args.Skip(1).ToArray<string>();
                showHelp = true;
            }
            // The word after the group token names the command, and everything after that becomes
            // the command's arguments. The help flag travels along so the command can print its
            // own usage instead of running.
            if (args.FirstOrDefault<string>() == MemoryDesigner.PublishResource(16021))
            {
                args = args.Skip(1).ToArray<string>();
                return this.QuoteBookmark(args.FirstOrDefault<string>(), args.Skip(1), showHelp);
            }
            if (args.FirstOrDefault<string>() == MemoryDesigner.PublishResource(44471))
            {
                args = args.Skip(1).ToArray<string>();
                return this.DeleteBitmap(args.FirstOrDefault<string>(), args.Skip(1), showHelp);
            }
            TextWriter textWriter = this.userDataHandle.IncreaseFile;
            // A leftover word matches no group. The error line is written first, and the usage
            // below is redirected to the same writer, with flag recording the failure.
            if (args.FirstOrDefault<string>() != null)
            {
                this.userDataHandle.PublishResource.WriteLine(MemoryDesigner.PublishResource(129700) + args.First<string>() + MemoryDesigner.PublishResource(129719));
                textWriter = this.userDataHandle.PublishResource;
                flag = true;
            }
            textWriter.WriteLine(MemoryDesigner.PublishResource(129756));
            textWriter.WriteLine();
            textWriter.WriteLine(MemoryDesigner.PublishResource(129861));
            textWriter.WriteLine(MemoryDesigner.PublishResource(129900));
            textWriter.WriteLine(MemoryDesigner.PublishResource(129971) + ActivatorSite.lockMap);
            textWriter.WriteLine();
            textWriter.WriteLine(MemoryDesigner.PublishResource(130042));
            // With no arguments, usage goes to IncreaseFile and the result is 1. With only the
            // help option or help word, the result is 0. With help plus an unknown word, flag
            // forces 1.
            if (showHelp && !flag)
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Resolves a command in the group reached through the 16021 token. A known name delegates
        /// entirely to that command. A missing name with help lists the group and returns 0.
        /// Anything else lists the group after an error and returns 1.
        /// </summary>
        private int QuoteBookmark(string commandName, IEnumerable<string> arguments, bool helpRequested)
        {
            List<ContextSite> source = new List<ContextSite>
            {
                new GroupLoader(this.urlInitialized, this.userDataHandle, helpRequested),
                new SelectionInfo(this.urlInitialized, this.userDataHandle, helpRequested),
                new GroupQueue(this.urlInitialized, this.userDataHandle, helpRequested),
                new DockingPaneHelper(this.urlInitialized, this.userDataHandle, helpRequested),
                new OptionsInfo(this.urlInitialized, this.userDataHandle, helpRequested)
            };
            // Matching is exact string equality on ViewMenu, and the first match in list order
            // wins.
            ContextSite contextSite = source.FirstOrDefault(command => command.ViewMenu == commandName);
            if (contextSite != null)
            {
                // The group token is passed back so the command's usage heading can show the full
                // invocation.
                return contextSite.CleanConnection(arguments, MemoryDesigner.PublishResource(16021));
            }
            // A missing name without help falls through to the error path. There the null name
            // concatenates as an empty string.
            if (commandName == null && helpRequested)
            {
                this.AddDomain(source, this.userDataHandle.IncreaseFile);
                return 0;
            }
            this.userDataHandle.PublishResource.WriteLine(MemoryDesigner.PublishResource(129700) + commandName + MemoryDesigner.PublishResource(129719));
            this.AddDomain(source, this.userDataHandle.PublishResource);
            return 1;
        }

        /// <summary>
        /// Same dispatch rules as QuoteBookmark, applied to a different set of five commands
        /// reached through the 44471 token.
        /// </summary>
        private int DeleteBitmap(string commandName, IEnumerable<string> arguments, bool helpRequested)
        {
            List<ContextSite> source = new List<ContextSite>
            {
                new PaneContext(this.urlInitialized, this.userDataHandle, helpRequested),
                new LineOptions(this.urlInitialized, this.userDataHandle, helpRequested),
                new EmulatorEditor(this.urlInitialized, this.userDataHandle, helpRequested),
                new ActivatorProvider(this.urlInitialized, this.userDataHandle, helpRequested),
                new XmlFileSerializer(this.urlInitialized, this.userDataHandle, helpRequested)
            };
            ContextSite contextSite = source.FirstOrDefault(command => command.ViewMenu == commandName);
            if (contextSite != null)
            {
                return contextSite.CleanConnection(arguments, MemoryDesigner.PublishResource(44471));
            }
            if (commandName == null && helpRequested)
            {
                this.UncheckEditor(source, this.userDataHandle.IncreaseFile);
                return 0;
            }
            this.userDataHandle.PublishResource.WriteLine(MemoryDesigner.PublishResource(129700) + commandName + MemoryDesigner.PublishResource(129719));
            this.UncheckEditor(source, this.userDataHandle.PublishResource);
            return 1;
        }

        /// <summary>
        /// Writes the listing for the 16021 group: header lines, then one row per command, then a
        /// closing line.
        /// </summary>
        private void AddDomain(List<ContextSite> commands, TextWriter writer)
        {
            writer.WriteLine(MemoryDesigner.PublishResource(130180));
            writer.WriteLine(MemoryDesigner.PublishResource(130253));
            writer.WriteLine();
            writer.WriteLine(MemoryDesigner.PublishResource(129861));
            // Each command becomes a two-cell row of its name plus separator and its description.
            // MethodEditor.CloneToolbox turns the rows into the strings written below, each with a
            // fixed prefix.
            foreach (string current in MethodEditor.CloneToolbox(commands.Select(command => new List<string>
            {
                command.ViewMenu + MemoryDesigner.PublishResource(2564),
                command.DisposeFile
            })))
            {
                writer.WriteLine(MemoryDesigner.PublishResource(130300) + current);
            }
            writer.WriteLine();
            writer.WriteLine(MemoryDesigner.PublishResource(130305));
        }

        /// <summary>
        /// Uses the same layout as AddDomain but with this group's header text, and
        /// ActivatorSite.lockMap is appended to the second header line.
        /// </summary>
        private void UncheckEditor(List<ContextSite> commands, TextWriter writer)
        {
            writer.WriteLine(MemoryDesigner.PublishResource(130471));
            writer.WriteLine(MemoryDesigner.PublishResource(130544) + ActivatorSite.lockMap);
            writer.WriteLine();
            writer.WriteLine(MemoryDesigner.PublishResource(129861));
            foreach (string current in MethodEditor.CloneToolbox(commands.Select(command => new List<string>
            {
                command.ViewMenu + MemoryDesigner.PublishResource(2564),
                command.DisposeFile
            })))
            {
                writer.WriteLine(MemoryDesigner.PublishResource(130300) + current);
            }
            writer.WriteLine();
            writer.WriteLine(MemoryDesigner.PublishResource(130591));
        }
    }
}
