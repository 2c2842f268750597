/*
 * A FileVM for a plist file; CanModify is true only when the file, cast to EmulatorStream, has
 * CopyAddin false.
 */
using merged;

namespace norbera.presenter.DataViewModels
{
    public partial class PlistVM : FileVM
    {
        public PlistVM(PartitionService b) : base(b)
        {
        }

        public bool CanModify => !((EmulatorStream)file).CopyAddin;
    }
}
