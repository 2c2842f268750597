/*
 * Loads a source array into Items and FilteredItems, building each item through CreateItem from
 * the PrepareSource output. OnLoaded runs only after a non-empty load, letting derived classes
 * adjust the lists.
 */
using System.Collections.ObjectModel;

namespace merged
{
	public abstract class Stub<TSource, TItem>
		where TItem : ConfigLoader
	{
		#region Fields

		/// <summary>
		/// Keeps the array as given, not the PrepareSource result.
		/// </summary>
		protected TSource[] sourceItems;
		protected ObservableCollection<TItem> items = new ObservableCollection<TItem>();
		readonly ObservableCollection<TItem> filteredItems = new ObservableCollection<TItem>();

		#endregion

		#region Properties

		public ObservableCollection<TItem> Items {
			get { return items; }
		}

		public ObservableCollection<TItem> FilteredItems {
			get { return filteredItems; }
		}

		public TSource[] SourceItems {
			get { return sourceItems; }
		}

		#endregion

		#region Methods

		public void Load(TSource[] source)
		{
			sourceItems = source;

			Items.Clear();
			FilteredItems.Clear();

			// Null or empty input leaves both lists empty and skips OnLoaded.
			if ((source == null) || (source.Length == 0)) {
				return;
			}

			// The index counts prepared entries, so it can differ from positions in sourceItems
			// when PrepareSource reorders or drops entries.
			var index = 0;
			foreach (var entry in PrepareSource(source)) {
				var item = CreateItem(index, entry);
				Items.Add(item);
				FilteredItems.Add(item);

				index++;
			}

			OnLoaded();
		}

		protected abstract TItem CreateItem(int index, TSource source);

		protected virtual TSource[] PrepareSource(TSource[] source)
		{
			return source;
		}

		protected virtual void OnLoaded()
		{
		}

		#endregion
	}
}
