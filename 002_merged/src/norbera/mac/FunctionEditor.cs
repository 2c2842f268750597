/*
 * Collects Contact view models from the selection and passes them, converted by
 * LineService.SplitCommand, to TreeNodeEventArgs.ResolveTextFile with AddressMirror.xlsx inside
 * JoinRegistry.
 */
using merged;

namespace norbera.mac
{
	using System.IO;
	using presenter;
	using norbera.presenter.DataViewModels;

	using DataVM = norbera.presenter.DVMTagAttribute;

	[ComponentStream(1, true, false, 1)]
	sealed class FunctionEditor : MethodService
	{
		public override string DisableComponent { get { return MenuScope.ResolveTextFile(46002); } }

		public override string TestConnection
		{
			get { return EditOutline; }
		}

		public override string EditOutline { get { return "Save data as Excel Spreadsheet"; } }

		protected override DataVM[] UnregisterPane { get { return new[] { AspectSite.ResolveTextFile(typeof(Contact)) }; } }



		public override void ShowAddin(DataViewModel[] fileVMs)
		{
			var contacts = norbera.presenter.AssemblyConverter.AttachFile<Contact, DataViewModel>(fileVMs, vm => vm as Contact);
			// The directory must exist before the file path inside it is used.
			if (!Directory.Exists(JoinRegistry))
			{
				var dir = Directory.CreateDirectory(JoinRegistry);
			}

			// The file name does not depend on the selection, so every run targets the same path.
			var sg = TreeNodeEventArgs.ResolveTextFile(Path.Combine(JoinRegistry, "AddressMirror.xlsx"),
				LineService.SplitCommand(contacts), ToolboxDesigner.nextLine);
		}
	}
}
