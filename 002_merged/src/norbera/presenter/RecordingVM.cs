using System;
using merged;

namespace norbera.presenter.DataViewModels
{
    [DVMTag("recording", "recordings", "recordings")]
    public partial class RecordingVM : SoundVM
    {
        /// <summary>
        /// A recording read from a backup record; the record's date, when it has one, is the
        /// recording's time.
        /// </summary>
        public RecordingVM(IconService source, DateTime? date) : base(source)
        {
            if (date.HasValue)
                fileTime = date.Value;
        }

        /// <summary>
        /// The length in seconds; 0 where the record gives none.
        /// </summary>
        public long duration;
    }
}
