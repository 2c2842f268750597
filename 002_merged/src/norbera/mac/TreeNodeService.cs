using merged;

namespace norbera.mac
{
	using System.IO;
	using presenter;
	using norbera.presenter.DataViewModels;

	using DataVM = norbera.presenter.DVMTagAttribute;

	[SymbolContext(1, true, false, 2)]
	sealed class TreeNodeService : MethodService
	{
		public override string FormatView { get { return MenuScope.ResolveTextFile(46002); } }

		public override string CheckOutline
		{
			get { return ResolveTextFile; }
		}

		public override string ResolveTextFile { get { return MenuScope.ResolveTextFile(45217); } }

		protected override DataVM[] SaveDisk { get { return new[] { AspectSite.ResolveTextFile(typeof(Contact)) }; } }



		public override void ExtractDirectory(DataViewModel[] fileVMs)
		{
			// Only the contacts in the selection are exported.
			var contacts = norbera.presenter.AssemblyConverter.AttachFile<Contact, DataViewModel>(fileVMs, vm => vm as Contact);

			if (!Directory.Exists(CloneResource))
			{
				var dir = Directory.CreateDirectory(CloneResource);
			}

			// The output file name is fixed, so each run overwrites the file of the previous run
			// in this folder.
			var sg = TreeNodeEventArgs.ResolveTextFile(Path.Combine(CloneResource, "python_contacts.py"), LineService.ResolveTextFile(contacts), System.Text.Encoding.UTF8);



		}
	}
}
