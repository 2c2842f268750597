/*
 * Exports Contact records: ShowAddin keeps only the contact view models, makes sure JoinRegistry
 * exists, converts the contacts to text with LineService.ResolveTextFile and writes it in UTF-8 to
 * a single python_contacts.py file in that folder.
 */
using merged;

namespace norbera.mac
{
	using System.IO;
	using presenter;
	using norbera.presenter.DataViewModels;

	using DataVM = norbera.presenter.DVMTagAttribute;

	[ComponentStream(1, true, false, 2)]
	sealed class TreeNodeService : MethodService
	{
		public override string DisableComponent { get { return MenuScope.ResolveTextFile(46002); } }

		public override string TestConnection
		{
			get { return EditOutline; }
		}

		public override string EditOutline { get { return MenuScope.ResolveTextFile(45217); } }

		protected override DataVM[] UnregisterPane { get { return new[] { AspectSite.ResolveTextFile(typeof(Contact)) }; } }



		public override void ShowAddin(DataViewModel[] fileVMs)
		{
			var contacts = norbera.presenter.AssemblyConverter.AttachFile<Contact, DataViewModel>(fileVMs, vm => vm as Contact);

			// The folder is created first so that the file path combined under it can be written.
			if (!Directory.Exists(JoinRegistry))
			{
				var dir = Directory.CreateDirectory(JoinRegistry);
			}

			// The file name is fixed, so each run writes to the same python_contacts.py path.
			var sg = FormCollection.PublishResource(Path.Combine(JoinRegistry, "python_contacts.py"), LineService.ResolveTextFile(contacts), System.Text.Encoding.UTF8);



		}
	}
}
