using System.Collections.Generic;
using merged;

namespace norbera.presenter.ControlViewModel
{
    /// <summary>
    /// Routes each item to the partition registered for it, so item lookups go to the right group.
    /// </summary>
    public sealed class GroupEventArgs : PartitionEventArgs<StreamScope>
    {
        readonly Dictionary<StreamScope, PartitionEventArgs<StreamScope>> _group = new Dictionary<StreamScope, PartitionEventArgs<StreamScope>>();

        /// <summary>
        /// An item registered again is moved to the later partition.
        /// </summary>
        public void EditProject(EmulatorSerializer<StreamScope> access)
        {
            foreach (var group in access.SplitCommand)
            {
                _group[group] = access;
            }
        }

        [System.Runtime.CompilerServices.IndexerName("Item")]
        public  bool this[StreamScope vm]
        {
            get
            {
                // Unregistered items read as false, and writes to them are ignored.
                if (!_group.ContainsKey(vm))
                    return false;

                return _group[vm][vm];
            }
            set
            {
                if (_group.ContainsKey(vm))
                    _group[vm][vm] = value;
            }
        }
    }

}
