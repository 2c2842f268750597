using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace merged
{
	public abstract class AssistantTree<A, T> {
		public ObservableCollection<T> DeleteBitmap {
			get;
			private set;
		} = new ObservableCollection<T> ();

		protected List<T> viewModels = new List<T> ();

		A[] dataSource;
		public void AddDomain (A[] collection)
		{
			dataSource = collection;
			viewModels.Clear ();
			DeleteBitmap.Clear ();
			// Null or empty input leaves both lists empty.
			if (collection == null || collection.Length == 0) {
				return;
			}
			int index = 0;
			// Unlike DomainLayout, there is no FreeDevice step and no completion hook. Items are
			// numbered from 0 in source order.
			foreach (var item in dataSource) {
				var viewModel = QuoteBookmark (index, item);
				viewModels.Add (viewModel);
				DeleteBitmap.Add (viewModel);
				index++;
			}
		}
		protected abstract T QuoteBookmark (int index, A item);
	}
}
