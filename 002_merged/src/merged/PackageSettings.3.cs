/*
 * Abstract builder that turns an array of groups into items through the abstract ResolveTextFile
 * and keeps each item in both a plain list and an observable collection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using norbera.presenter.DataViewModels;

namespace merged
{
    public abstract class PackageSettings<A, T1> where T1 : IconType
    {
        protected List<T1> aym;

        A[] groups;

        ObservableCollection<T1> items;
        public ObservableCollection<T1> Items { get { return items; } }

        protected abstract T1 ResolveTextFile(int index, A item);
        protected PackageSettings()
        {
            aym = new List<T1>();
            items = new ObservableCollection<T1>();
        }

        public void SplitCommand(A[] newMainTabGroups)
        {
            groups = newMainTabGroups;
            aym.Clear();
            Items.Clear();
            // Both collections are cleared first, so a null or empty array leaves them empty.
            if (newMainTabGroups == null || newMainTabGroups.Length == 0) return;
            int index = 0;
            foreach (var group in this.groups)
            {
                // Items get indexes 0, 1, 2 in array order, and the same instance goes into both
                // collections.
                var result = ResolveTextFile(index, group);
                aym.Add(result);
                Items.Add(result);
                index++;
            }
        }
    }
}
