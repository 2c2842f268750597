using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Everywhere
{
	public abstract class AssistantTree<A, T> where T : Datum {
		public ObservableCollection<T> Matches {
			get;
			private set;
		} = new ObservableCollection<T> ();

		protected List<T> viewModels = new List<T> ();

		A[] dataSource;
		public void UpdateHandler (A[] collection)
		{
			dataSource = collection;
			viewModels.Clear ();
			Matches.Clear ();
			// Null or empty input leaves both lists empty.
			if (collection == null || collection.Length == 0) {
				return;
			}
			int index = 0;
			// Unlike DomainLayout, there is no Search step and no completion hook. Items are
			// numbered from 0 in source order.
			foreach (var item in dataSource) {
				var viewModel = CreateViewModel (index, item);
				viewModels.Add (viewModel);
				Matches.Add (viewModel);
				index++;
			}
		}
		protected abstract T CreateViewModel (int index, A item);
	}
}
