using System.Collections.Generic;
using norbera.presenter;
namespace merged
{
    /// <summary>
    /// Data source over backup items, partitioned by DVMTagAttribute tags.
    /// </summary>
    public interface DriveHelper
    {
        string sourceName { get; }
        void SelectSolution(DVMTagAttribute tag);
        /// <summary>
        /// Returns an int count-like value per tag.
        /// </summary>
        int CheckPage(DVMTagAttribute tag);
        bool ExtractPlugin(DVMTagAttribute tag);
        /// <summary>
        /// Items for one tag as DataViewModel.
        /// </summary>
        IEnumerable<DataViewModel> SelectXmlFile(DVMTagAttribute tag);
        /// <summary>
        /// The tags this source offers, to be passed back into the per-tag members.
        /// </summary>
        IEnumerable<DVMTagAttribute> ReduceGroup();
        /// <summary>
        /// Raised through a SolutionQueue delegate.
        /// </summary>
        event SolutionQueue ConnectLine;
        StubList attributes { get; }
        /// <summary>
        /// The only read-write property here.
        /// </summary>
        PackageManager config { get; set; }
        QueueInfo FormatMenuItem { get; }
    }
}
