/*
 * Keeps the last loaded source list and republishes two observable collections from it: categories
 * that a subclass derives from the whole list, and items that a subclass builds for one category.
 * Loading a list rebuilds the categories first, then the items for the first category. A text
 * filter narrows the stored list with a subclass predicate before the items are rebuilt. Items
 * that are replaced are deselected once they leave the collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace merged
{
    public abstract class DeviceProvider<A, T1> where T1 : IconType
    {
        #region Properties
        /// <summary>
        /// Last list given to the IList overload; every later refresh and filter reads from it, so
        /// those calls change nothing until a list has been loaded.
        /// </summary>
        protected IList<A> nextLine;
        ObservableCollection<FormEventArgs> categories;
        public ObservableCollection<FormEventArgs> Categories { get {return categories;} }
        ObservableCollection<T1> items;
        public ObservableCollection<T1> Items { get {return items;} }

        #endregion

        #region Methods
        /// <summary>
        /// Predicate for the text filter; it receives the filter already lowercased.
        /// </summary>
        protected abstract bool SplitCommand(string file, A index);
        protected DeviceProvider() {
            categories = new ObservableCollection<FormEventArgs>();
            items = new ObservableCollection<T1>();
        }

        /// <summary>
        /// The item argument is ignored; the stored list is reloaded, which also rebuilds the
        /// categories and shows the first one.
        /// </summary>
        public virtual void ResolveTextFile(T1 item) {
            UncheckPlugin(this.nextLine);
        }

        public void UncheckPlugin(IList<A> source)
        {
            // A null list leaves the stored list, categories and items as they were.
            if (source == null) return;
            this.nextLine = source;
            UncheckPlugin((IEnumerable<A>)source);
            // Items are built for the first category, or for null when there are none; a list that
            // yields categories X and Y shows the items for X.
            UncheckPlugin(source, Categories.Count == 0 ? null : Categories[0]);
        }

        public void UncheckPlugin(FormEventArgs category)
        {
            UncheckPlugin(this.nextLine, category);
        }

        public void UncheckPlugin(string filter, FormEventArgs category) {
            // With no stored list or an empty one, the items keep their current contents.
            if (this.nextLine == null || this.nextLine.Count() == 0) return;
            IEnumerable<A> filtered = null;
            if (!string.IsNullOrEmpty(filter))
            {
                // The filter is evaluated lazily, once per item, while the items are being built.
                filtered = this.nextLine.Where(item => this.SplitCommand(filter.ToLower(), item));
            }
            else
            {
                filtered = this.nextLine;
            }
            UncheckPlugin(filtered, category);
        }

        void UncheckPlugin(IEnumerable<A> source) {
            Categories.Clear();
            if (source == null) return;
            foreach (var divider in EditProject(source))
            {
                Categories.Add(divider);
            }
        }

        void UncheckPlugin(IEnumerable<A> source, FormEventArgs category) {
            // The old items are copied before clearing so they can still be deselected after they
            // leave the collection.
            var previousItems = Items.ToList();
            Items.Clear();
            previousItems.ForEach(c => c.IsSelected = false);

            // A null source leaves Items empty.
            if (source == null) return;
            foreach (var lane in CheckRegistry(source, category))
            {
                Items.Add(lane);
            }
        }

        protected abstract FormEventArgs[] EditProject(IEnumerable<A> source);
        protected abstract T1[] CheckRegistry(IEnumerable<A> source, FormEventArgs category);
        #endregion
    }
}
