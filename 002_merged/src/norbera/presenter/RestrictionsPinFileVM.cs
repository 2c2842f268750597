/*
 * A FileVM tagged rpin, built from a PartitionService, that adds nothing to FileVM.
 */
using merged;

namespace norbera.presenter.DataViewModels
{
    [DVMTag("rpin", "rpin", "rpin")]
    public class RestrictionsPinFileVM : FileVM
    {
        public RestrictionsPinFileVM(PartitionService b) : base(b)
        { }
    }
}
