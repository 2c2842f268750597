using System;
using norbera.presenter.DataViewModels;
using Newtonsoft.Json;
using DockingPaneScope = XnatExcelImport.BuildClient.Download.DockingPaneScope;

namespace merged
{
    internal sealed class ConfigInvoker : CloudFile, norbera.services.StoreSerializer
    {
        /// <summary>
        /// Starts with size 0 and the current time until SplitCommand copies the real values.
        /// </summary>
        public ConfigInvoker(string file, DockingPaneScope app) : base(file, 0, DateTime.Now, null, null, null, app)
        {
        }

        public void SplitCommand(IconService fileData)
        {
            DisposeMemory(ManifestHash, fileData.Size, fileData.lastModified,
                fileData.name, fileData.itemPath, fileData.domain, currentId);
        }
    }
}
