using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace Everywhere
{
	public abstract class DirectoryEditor<A, T> where T : Datum {

		protected IList<A> filteredData;
		public ObservableCollection<IFilterSource> Matches {
			get;
			private set;
		} = new ObservableCollection<IFilterSource> ();

		public ObservableCollection<T> TaskResults {
			get;
			private set;
		} = new ObservableCollection<T> ();

		public A [] Source {
			get {
				return filteredData.ToArray ();
			}
		}

		public void UpdateHandler (IList<A> collections)
		{
			if (collections == null) {
				return;
			}
			filteredData = collections;
			LoadFilters (collections);
			// After the filters are rebuilt, the first one is applied by default. With no filters,
			// null is passed.
			ApplyFilter (collections, Matches.Count == 0 ? null : Matches [0]);
		}
		public void SelectHandler (IFilterSource filter)
		{
			// Filters the whole data and ignores any search text entered earlier.
			ApplyFilter (filteredData, filter);
		}

		public void FilterHandler (string text, IFilterSource filter)
		{
			// Does nothing before the first UpdateHandler or when there is no data, so TaskResults
			// keep their previous contents.
			if (filteredData == null || filteredData.Count () == 0) {
				return;
			}
			IEnumerable<A> filteredItems = null;
			if (!string.IsNullOrEmpty (text)) {
				// Filter always receives lowercase text. Matching case on the item side is left to
				// Filter.
				text = text.ToLower ();
				// Where is lazy, so Filter runs only when CreateResults enumerates the items.
				filteredItems = filteredData.Where (d => Filter (text, d));
			} else {
				filteredItems = filteredData;
			}
			ApplyFilter (filteredItems, filter);
		}

		/* Get the names that satisfy the filters */
		protected abstract bool Filter (string text, A item);

		protected abstract IFilterSource [] GetFilters (IEnumerable<A> collection);
		protected abstract T [] CreateResults (IEnumerable<A> collection, IFilterSource filter);

		/* Rebuilds the list of filters */
		void LoadFilters (IEnumerable<A> collection) {
			Matches.Clear ();
			if (collection == null) {
				return;
			}
			foreach (var item in GetFilters (collection)) {
				Matches.Add (item);
			}
		}
		void ApplyFilter (IEnumerable<A> collection, IFilterSource filter) {
			// The shown items are copied first so they can still be deselected after the list is
			// cleared.
			var old = TaskResults.ToList ();
			TaskResults.Clear ();
			old.ForEach (x => x.IsSelected = false);
			if (collection == null) {
				return;
			}
			foreach (var item in CreateResults (collection, filter)) {
				TaskResults.Add (item);
			}
		}

	}
}
