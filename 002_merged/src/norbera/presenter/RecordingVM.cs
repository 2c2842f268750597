using merged;

namespace norbera.presenter.DataViewModels
{
    [DVMTag("recording", "recordings", "recordings")]
    public class RecordingVM : SoundVM
    {
        /// <summary>
        /// A recording is a sound with its own tag and no extra fields.
        /// </summary>
        public RecordingVM(PartitionService b) : base(b)
        {
        }
    }
}
