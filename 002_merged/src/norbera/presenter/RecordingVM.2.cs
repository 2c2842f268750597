using merged;

namespace norbera.presenter.DataViewModels
{
    // The part of RecordingVM that an older version built from its backup-file record (PartitionService);
    // it stays out of the build with that record (see Excluded.props).
    public partial class RecordingVM
    {
        /// <summary>
        /// A recording is a sound with its own tag and no extra fields.
        /// </summary>
        public RecordingVM(PartitionService b) : base(b)
        {
        }
    }
}
