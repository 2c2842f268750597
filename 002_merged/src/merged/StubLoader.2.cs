/*
 * Parses a command line and routes it: options are read into a StubSet, a version line is printed,
 * a named subcommand from a fixed list of five is run, or usage text is printed. The private
 * overload matches the subcommand name against each command's ViewMenu and hands the remaining
 * arguments to the first match. Normal output goes to IncreaseFile, and output caused by
 * unrecognized input goes to PublishResource. Each path returns 0 for success and 1 otherwise.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mono.Options;

namespace merged
{
	internal sealed class StubLoader
	{
		private readonly MethodEditor _handler;
		/// <summary>
		/// IncreaseFile is the normal writer and PublishResource receives messages about
		/// unrecognized input.
		/// </summary>
		private readonly FunctionDesigner _output;

		public StubLoader(MethodEditor handler, FunctionDesigner output)
		{
			_handler = handler;
			_output = output;
		}

		public int FormatMenuItem(string[] args)
		{
			var dock = new StubSet();
			// The first argument is dropped before option parsing, so only what follows it is
			// examined.
			args = args.Skip(1).ToArray();
			dock.uriList = false;
			bool unknown = false;
			dock.showVersion = false;
			OptionSet options = new OptionSet ();
			options.Add (WindowSite.FormatMenuItem(121530), new Action<string> (dock.FormatMenuItem));
			options.Add (WindowSite.FormatMenuItem(127016), new Action<string> (dock.ConnectLine));
			// Parse returns the arguments it did not consume, and the checks below read them in
			// order.
			args = options.Parse (args).ToArray();
			// The version check runs before any subcommand, so it wins even when other arguments
			// follow.
			if (dock.showVersion) {
				_output.IncreaseFile.WriteLine (AssistantType.eig.fontAvailable + WindowSite.FormatMenuItem(2668) + AssistantType.eig.idAvailable);
				return 0;
			}
			if (args.FirstOrDefault () == WindowSite.FormatMenuItem(127029)) {
				args = args.Skip (1).ToArray ();
				dock.uriList = true;
			}
			if (args.FirstOrDefault () == WindowSite.FormatMenuItem(26575)) {
				args = args.Skip (1).ToArray ();
				return this.FormatMenuItem (args.FirstOrDefault (), args.Skip (1), dock.uriList);
			}
			TextWriter tw = _output.IncreaseFile;
			// Any argument still left here matched nothing, so the usage goes to the error writer
			// instead.
			if (args.FirstOrDefault () != null) {
				_output.PublishResource.WriteLine (WindowSite.FormatMenuItem(127038) + args.First () + WindowSite.FormatMenuItem(127057));
				tw = _output.PublishResource;
				unknown = true;
			}
			tw.WriteLine (WindowSite.FormatMenuItem(127094));
			tw.WriteLine ();
			tw.WriteLine (WindowSite.FormatMenuItem(127199));
			tw.WriteLine (WindowSite.FormatMenuItem(127238));
			tw.WriteLine ();
			tw.WriteLine (WindowSite.FormatMenuItem(127309));
			// Usage alone returns 1; 0 needs the uriList flag and no unrecognized argument.
			if (!dock.uriList || unknown)
				return 1;
			return 0;
		}

		private int FormatMenuItem(string name, IEnumerable<string> rest, bool help)
		{
			var data = new DialogToken ();
			data.name = name;
			var col = new List<ContextSite>(){
				new PaneContext(this._handler, this._output, help),
				new SelectionInfo(this._handler, this._output, help),
				new ReferenceType(this._handler, this._output, help),
				new StoreEditor(this._handler, this._output, help, this._handler.WorkingDirectory),
				new AddinStack(this._handler, this._output, help, this._handler.WorkingDirectory)
			};
			// First match wins, so two commands sharing a ViewMenu would leave the later one
			// unreachable.
			ContextSite gh = col.FirstOrDefault <ContextSite> (new Func<ContextSite, bool> (data.FormatMenuItem));
			if (gh != null) {
				return gh.CleanConnection (rest, WindowSite.FormatMenuItem(26575));
			}
			// With no name and the help flag set, listing the commands counts as success.
			if (data.name == null & help) {
				FormatMenuItem (col, _output.IncreaseFile);
				return 0;
			}
			_output.PublishResource.WriteLine (WindowSite.FormatMenuItem(127038) + data.name + WindowSite.FormatMenuItem(127057));
			FormatMenuItem (col, _output.PublishResource);
			return 1;
		}

		private void FormatMenuItem(List<ContextSite> commands, TextWriter writer)
		{
			writer.WriteLine (WindowSite.FormatMenuItem(127447));
			writer.WriteLine (WindowSite.FormatMenuItem(127520));
			writer.WriteLine ();
			writer.WriteLine (WindowSite.FormatMenuItem(127199));
			// Each command contributes two strings, its ViewMenu with a suffix and its
			// DisposeFile, which CloneToolbox turns into the lines that are written.
			foreach (string n in MethodEditor.CloneToolbox(commands.Select((ContextSite ga) => {
				return new List<string> {
					ga.ViewMenu + WindowSite.FormatMenuItem(2668),
					ga.DisposeFile
				};
			})))
				writer.WriteLine (WindowSite.FormatMenuItem(127567) + n);
			writer.WriteLine ();
			writer.WriteLine (WindowSite.FormatMenuItem(127572));
		}

		#region Nested types

		private sealed class StubSet
		{
			public bool showVersion;
			public bool uriList;

			public void FormatMenuItem(string value)
			{
				// Any non-null value from the parser turns the flag on, and null turns it off.
				showVersion = value != null;
			}

			public void ConnectLine(string value)
			{
				uriList = value != null;
			}
		}

		private sealed class DialogToken
		{
			public string name;

			public bool FormatMenuItem(ContextSite command)
			{
				return command.ViewMenu == this.name;
			}
		}

		#endregion
	}
}
