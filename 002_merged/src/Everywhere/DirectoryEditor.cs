using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace merged
{
	public abstract class DirectoryEditor<A, T> where T : IconType {

		protected IList<A> filteredData;
		public ObservableCollection<FormEventArgs> Matches {
			get;
			private set;
		} = new ObservableCollection<FormEventArgs> ();

		public ObservableCollection<T> AttachClient {
			get;
			private set;
		} = new ObservableCollection<T> ();

		public A [] Source {
			get {
				return filteredData.ToArray ();
			}
		}

		public void UpdateFunction (IList<A> collections)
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
		public void SelectHandler (FormEventArgs filter)
		{
			// Filters the whole data and ignores any search text entered earlier.
			ApplyFilter (filteredData, filter);
		}

		public void CloseConfig (string text, FormEventArgs filter)
		{
			// Does nothing before the first UpdateFunction or when there is no data, so AttachClient
			// keep their previous contents.
			if (filteredData == null || filteredData.Count () == 0) {
				return;
			}
			IEnumerable<A> filteredItems = null;
			if (!string.IsNullOrEmpty (text)) {
				// AddDomain always receives lowercase text. Matching case on the item side is left to
				// AddDomain.
				text = text.ToLower ();
				// Where is lazy, so AddDomain runs only when QuoteBookmark enumerates the items.
				filteredItems = filteredData.Where (d => AddDomain (text, d));
			} else {
				filteredItems = filteredData;
			}
			ApplyFilter (filteredItems, filter);
		}

		/* Get the names that satisfy the filters */
		protected abstract bool AddDomain (string text, A item);

		protected abstract FormEventArgs [] DeleteBitmap (IEnumerable<A> collection);
		protected abstract T [] QuoteBookmark (IEnumerable<A> collection, FormEventArgs filter);

		/* Rebuilds the list of filters */
		void LoadFilters (IEnumerable<A> collection) {
			Matches.Clear ();
			if (collection == null) {
				return;
			}
			foreach (var item in DeleteBitmap (collection)) {
				Matches.Add (item);
			}
		}
		void ApplyFilter (IEnumerable<A> collection, FormEventArgs filter) {
			// The shown items are copied first so they can still be deselected after the list is
			// cleared.
			var old = AttachClient.ToList ();
			AttachClient.Clear ();
			old.ForEach (x => x.IsSelected = false);
			if (collection == null) {
				return;
			}
			foreach (var item in QuoteBookmark (collection, filter)) {
				AttachClient.Add (item);
			}
		}

	}
}
