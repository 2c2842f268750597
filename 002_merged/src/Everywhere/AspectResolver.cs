using System;
using System.Collections.ObjectModel;

namespace Everywhere
{
	public abstract class AspectResolver<A, T> : DomainLayout<A, T> where T : Datum {
		bool dateFilterEnabled;
		bool rangeFilterEnabled;
		DateTime startDate;
		DateTime endDate;
		string filterText;
		protected AspectResolver () {
		}

		/* Hook to filter the data */
		protected override void Finished ()
		{
			// Runs after every non-empty UpdateHandler, so loading new data drops the text and
			// date filters and shows every item.
			Search ();
		}

		protected virtual ObservableCollection<T> GetTargetCollToUpdate () {
			return DataCollection;
		}

		public void UpdateFilterText (string text) {
			if (!string.IsNullOrEmpty (text)) {
				text = text.ToLower ();
			}
			// The stored text is lowercase and is reused by both date searches.
			filterText = text;
			// This reads GetTargetCollToUpdate, but the Search overloads always read
			// DataCollection.
			var source = GetTargetCollToUpdate ();
			FilterResults.Clear ();
			if (string.IsNullOrEmpty (text)) {
				foreach (var item in source) {
					bool visible = true;
					if (dateFilterEnabled) {
						// Reapplies whichever date search ran last, single date or range.
						visible = rangeFilterEnabled ? FilterDate (item, startDate, endDate) : FilterDate (item, startDate);
					}
					if (visible) {
						FilterResults.Add (item);
					}
				}
			} else {
				foreach (var item in source) {
					if (FilterName (item, text)) {
						bool visible = true;
						if (dateFilterEnabled) {
							visible = rangeFilterEnabled ? FilterDate (item, startDate, endDate) : FilterDate (item, startDate);
						}
						if (visible) {
							FilterResults.Add (item);
						}
					}
				}
			}
		}

		protected virtual bool FilterName (T item, string text) {
			// The default accepts every item, so search text narrows nothing unless this is
			// overridden.
			return true;
		}

		/* Logic to update */
		public void Search () {
			dateFilterEnabled = false;
			rangeFilterEnabled = false;
			startDate = DateTime.MinValue;
			endDate = DateTime.MinValue;
			this.filterText = string.Empty;
			FilterResults.Clear ();
			foreach (var item in DataCollection) {
				FilterResults.Add (item);
			}
		}

		/// <summary>
		/// Both date defaults return false, so a date search shows nothing unless they are
		/// overridden.
		/// </summary>
		protected virtual bool FilterDate (T item, DateTime start, DateTime end) {
			return false;
		}
		protected virtual bool FilterDate (T item, DateTime date) {
			return false;
		}

		public void Search (DateTime start, DateTime end) {
			dateFilterEnabled = true;
			rangeFilterEnabled = true;
			startDate = start;
			endDate = end;
			FilterResults.Clear ();
			foreach (var item in DataCollection) {
				if (FilterDate (item, start, end)) {
					bool visible = true;
					if (!string.IsNullOrEmpty (filterText)) {
						visible = FilterName (item, filterText);
					}
					if (visible) {
						FilterResults.Add (item);
					}
				}
			}
		}

		public void Search (DateTime date) {
			dateFilterEnabled = true;
			rangeFilterEnabled = false;
			startDate = date;
			// In single-date mode endDate is not read.
			endDate = DateTime.MinValue;
			FilterResults.Clear ();
			foreach (var item in DataCollection) {
				if (FilterDate (item, date)) {
					bool visible = true;
					if (!string.IsNullOrEmpty (filterText)) {
						visible = FilterName (item, filterText);
					}
					if (visible) {
						FilterResults.Add (item);
					}
				}
			}
		}
	}
}
