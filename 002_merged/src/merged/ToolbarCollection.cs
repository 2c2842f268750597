/*
 * Groups a VoicemailVM array under one entry titled from its first element, and copies the entry's
 * selection state to every element when a particular property changes.
 */
using System.ComponentModel;
using norbera.presenter.DataViewModels;

namespace merged
{
    public sealed class ToolbarCollection : MemoryDesigner<VoicemailVM[]>
    {
        /// <summary>
        /// data must be non-empty: data[0] is read before the base constructor runs, so an empty
        /// array throws IndexOutOfRangeException.
        /// </summary>
        public ToolbarCollection(int index, VoicemailVM[] data)
            : base(index, ActivatorSet.FreeDevice(data[0]), data)
        {
            this.PropertyChanged += OnPropertyChanged;
        }

        void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == MenuScope.ResolveTextFile(43372))
            {
                // Writes this entry's IsSelected into each element's selected field.
                foreach (var item in Source)
                    item.selected = this.IsSelected;
            }
        }
    }
}
