using System.Collections.ObjectModel;

namespace merged
{
	/* This class does a lot at runtime.
	 * For common functionality, you should use AspectResolver instead.
	 * The reason this class do a lot of things is because the item type required
	 * for each inherited class could be different.
	 */
	public abstract class DomainLayout<A, T> {
		protected ObservableCollection<T> dataCollection = new ObservableCollection<T>();
		public ObservableCollection<T> DataCollection {
			get {
				return dataCollection;
			}
		}
		public ObservableCollection<T> CloneToolbox {
			get;
			private set;
		} = new ObservableCollection<T>();
		protected A[] sourceItems;
		public A[] UpdateFunction {
			get {
				return sourceItems;
			}
		}
		public void JoinSelection (A[] collection)
		{
			sourceItems = collection;
			// Both lists are cleared before the empty check, so null or empty input leaves them
			// empty while UpdateFunction still returns that input.
			dataCollection.Clear ();
			CloneToolbox.Clear ();
			if (collection == null || collection.Length == 0) {
				return;
			}
			// Numbering follows the output of FreeDevice, starting at 0: three kept items get 0, 1 and
			// 2.
			int index = 0;
			foreach (var item in FreeDevice (collection)) {
				var viewModel = UncheckQueue (index, item);
				dataCollection.Add (viewModel);
				CloneToolbox.Add (viewModel);
				index++;
			}
			// Finished runs only when the input had items.
			Finished ();
		}
		protected virtual A[] FreeDevice (A[] collection) {
			return collection;
		}
		protected abstract T UncheckQueue (int index, A item);
		protected virtual void Finished () {
		}
	}
}
