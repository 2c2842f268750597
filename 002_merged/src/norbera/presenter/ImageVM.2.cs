using merged;

namespace norbera.presenter.DataViewModels
{
    // The part of ImageVM that an older version built from its backup-file record (PartitionService);
    // it stays out of the build with that record (see Excluded.props).
    public partial class ImageVM
    {
        /// <summary>
        /// The path checks run in order and the first match wins, so a path that matches more than
        /// one marker takes the earliest type.
        /// </summary>
        public ImageVM(PartitionService b) : base(b)
        {
            ClassifyByPath();
        }
    }
}
