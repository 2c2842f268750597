/*
 * A FileVM for an SQLite database file, adding no members.
 */
using merged;

namespace norbera.presenter.DataViewModels
{
    public partial class SqliteDatabaseVM : FileVM
    {
        public SqliteDatabaseVM(PartitionService b) : base(b)
        {
        }
    }
}
