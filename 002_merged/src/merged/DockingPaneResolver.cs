/*
 * Export handler for contacts: it keeps only contact items, serializes them, and writes the result
 * to a fixed-name file inside the export folder, creating that folder first when it is missing.
 */
using System.IO;
using norbera.presenter;
using norbera.presenter.DataViewModels;

namespace merged
{
    [ComponentStream(1, true, false, 1)]
    sealed class DockingPaneResolver : ProjectSerializer
    {
        public override string DisableComponent => RequestCache.GetClassificationType("ContactsFileDesc");

        public override string TestConnection =>  EditOutline;

        public override string EditOutline => RequestCache.GetClassificationType("ContactsNameSingleNotSupported");

        protected override DVMTagAttribute[] UnregisterPane => new[]
                                                               {
                                                                       ActionLoader.JoinCommand(typeof(Contact))
                                                               };

        public override void ShowAddin(DataViewModel[] items)
        {
            // Items that are not contacts become null through the as-cast before they reach the
            // converter.
            var contacts = AssemblyConverter.AttachFile<Contact, DataViewModel>(items, x => x as Contact);

            if (!Directory.Exists(JoinRegistry)) Directory.CreateDirectory(JoinRegistry);

            // File.WriteAllText replaces any existing file of that name, using the encoding held
            // in MethodInvoker.urlInitialized.
            File.WriteAllText(Path.Combine(JoinRegistry, RequestCache.GetClassificationType("ContactsFilename")), FunctionResolver.JoinCommand(contacts), MethodInvoker.urlInitialized);
        }
    }
}
