using merged;

namespace norbera.mac
{
	using System.IO;
	using presenter;
	using norbera.presenter.DataViewModels;

	using DataVM = norbera.presenter.DVMTagAttribute;

	[SymbolContext(1, true, false, 1)]
	sealed class FunctionEditor : MethodService
	{
		public override string FormatView { get { return MenuScope.ResolveTextFile(46002); } }

		public override string CheckOutline
		{
			get { return ResolveTextFile; }
		}

		public override string ResolveTextFile { get { return "Save data as Excel Spreadsheet"; } }

		protected override DataVM[] SaveDisk { get { return new[] { AspectSite.ResolveTextFile(typeof(Contact)) }; } }



		public override void ExtractDirectory(DataViewModel[] fileVMs)
		{
			// Only Contact models are kept from the selection.
			var contacts = norbera.presenter.AssemblyConverter.AttachFile<Contact, DataViewModel>(fileVMs, vm => vm as Contact);
			if (!Directory.Exists(CloneResource))
			{
				var dir = Directory.CreateDirectory(CloneResource);
			}

			// Writes a single workbook with a fixed name, replacing any earlier one in the same
			// folder.
			var sg = TreeNodeEventArgs.ResolveTextFile(Path.Combine(CloneResource, "AddressMirror.xlsx"),
				LineService.SplitCommand(contacts), ToolboxDesigner.nextLine);
		}
	}
}
