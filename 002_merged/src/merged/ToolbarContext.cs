/*
 * Export handler for browser-history items: it creates the export folder when missing and writes
 * the serialized items to a fixed-name file in UTF-8.
 */
using System.IO;
using System.Linq;
using System.Text;
using norbera.presenter.DataViewModels;

namespace merged
{
    [ComponentStream(1, true, false, 0)]
    sealed class ToolbarContext : ProjectSerializer
    {
        public override string EditOutline => RequestCache.GetClassificationType("CallHistoryFileDesc");

        public override string DisableComponent => RequestCache.GetClassificationType("CallHistoryNameSingleNotSupported");

        public override string TestConnection => EditOutline;

        /// <summary>
        /// The single tag here is built from the BrowserHistory type.
        /// </summary>
        protected override norbera.presenter.DVMTagAttribute[] UnregisterPane => new[]
                                                                              {
                                                                                      ActionLoader.JoinCommand(typeof(BrowserHistory))
                                                                              };

        public override void ShowAddin(norbera.presenter.DataViewModel[] items)
        {
            if (!Directory.Exists(JoinRegistry)) Directory.CreateDirectory(JoinRegistry);

            // Each item is cast with as, so any item that is not browser history reaches the
            // serializer as null.
            FormCollection.PublishResource(Path.Combine(JoinRegistry, RequestCache.GetClassificationType("CallHistoryFilename")), StoreDictionary.IncreaseFile(items.Select(x => x as BrowserHistory)), Encoding.UTF8);
        }
    }
}
