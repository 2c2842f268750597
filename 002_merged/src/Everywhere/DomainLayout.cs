using System.Collections.ObjectModel;

namespace Everywhere
{
	/* This class does a lot at runtime.
	 * For common functionality, you should use AspectResolver instead.
	 * The reason this class do a lot of things is because the item type required
	 * for each inherited class could be different.
	 */
	public abstract class DomainLayout<A, T> where T : Datum {
		protected ObservableCollection<T> dataCollection = new ObservableCollection<T>();
		public ObservableCollection<T> DataCollection {
			get {
				return dataCollection;
			}
		}
		public ObservableCollection<T> FilterResults {
			get;
			private set;
		} = new ObservableCollection<T>();
		protected A[] sourceItems;
		public A[] Source {
			get {
				return sourceItems;
			}
		}
		public void UpdateHandler (A[] collection)
		{
			sourceItems = collection;
			// Both lists are cleared before the empty check, so null or empty input leaves them
			// empty while Source still returns that input.
			dataCollection.Clear ();
			FilterResults.Clear ();
			if (collection == null || collection.Length == 0) {
				return;
			}
			// Numbering follows the output of Search, starting at 0: three kept items get 0, 1 and
			// 2.
			int index = 0;
			foreach (var item in Search (collection)) {
				var viewModel = CreateViewModel (index, item);
				dataCollection.Add (viewModel);
				FilterResults.Add (viewModel);
				index++;
			}
			// Finished runs only when the input had items.
			Finished ();
		}
		protected virtual A[] Search (A[] collection) {
			return collection;
		}
		protected abstract T CreateViewModel (int index, A item);
		protected virtual void Finished () {
		}
	}
}
