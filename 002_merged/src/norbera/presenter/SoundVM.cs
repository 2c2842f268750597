/*
 * A FileVM for a sound file, built from a PartitionService.
 */
using merged;

namespace norbera.presenter.DataViewModels
{
    public partial class SoundVM : FileVM
    {
        public SoundVM(PartitionService b) : base(b)
        {
        }
    }
}
