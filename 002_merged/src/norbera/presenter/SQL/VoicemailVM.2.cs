using merged;

namespace norbera.presenter.DataViewModels
{
    // The part of VoicemailVM that an older version built from its backup-file record (PartitionService);
    // it stays out of the build with that record (see Excluded.props).
    public partial class VoicemailVM
    {
        /// <summary>
        /// The voicemail metadata fields are left at defaults here and filled by the caller.
        /// </summary>
        public VoicemailVM(PartitionService bf) : base(bf)
        {
            recording = this;
        }
    }
}
