/*
 * Filters DomainLayout's DataCollection into CloneToolbox by a lowercase text and by either a
 * single date or a date range. The tests come from overridable hooks. The current text and date
 * settings are stored in fields, so CloseConfig reapplies the active date filter and each
 * SearchToolbar overload reapplies the active text. SelectFile clears both filters and shows every
 * item. By default TestBuilder accepts everything, while UpdateMethod and DisposePackage reject
 * everything.
 */
using System;
using System.Collections.ObjectModel;

namespace merged
{
	public abstract class AspectResolver<A, T> : DomainLayout<A, T> {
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
			// Runs after every non-empty JoinSelection, so loading new data drops the text and
			// date filters and shows every item.
			SelectFile ();
		}

		protected virtual ObservableCollection<T> NavigateDisk () {
			return DataCollection;
		}

		public void CloseConfig (string text) {
			if (!string.IsNullOrEmpty (text)) {
				// TestBuilder always receives lowercase text, and this lowercased value is stored
				// for the SearchToolbar overloads to reuse.
				text = text.ToLower ();
			}
			filterText = text;
			// This reads NavigateDisk, but the SelectFile and SearchToolbar calls always read
			// DataCollection.
			var source = NavigateDisk ();
			CloneToolbox.Clear ();
			if (string.IsNullOrEmpty (text)) {
				foreach (var item in source) {
					bool visible = true;
					if (dateFilterEnabled) {
						// rangeFilterEnabled picks the test: after SearchToolbar(start, end) it
						// calls UpdateMethod with both dates, and after SearchToolbar(date) it
						// calls DisposePackage with startDate.
						visible = rangeFilterEnabled ? UpdateMethod (item, startDate, endDate) : DisposePackage (item, startDate);
					}
					if (visible) {
						CloneToolbox.Add (item);
					}
				}
			} else {
				foreach (var item in source) {
					if (TestBuilder (item, text)) {
						bool visible = true;
						if (dateFilterEnabled) {
							visible = rangeFilterEnabled ? UpdateMethod (item, startDate, endDate) : DisposePackage (item, startDate);
						}
						if (visible) {
							CloneToolbox.Add (item);
						}
					}
				}
			}
		}

		protected virtual bool TestBuilder (T item, string text) {
			return true;
		}

		/* Logic to update */
		public void SelectFile () {
			dateFilterEnabled = false;
			rangeFilterEnabled = false;
			// MinValue marks both dates as unset.
			startDate = DateTime.MinValue;
			endDate = DateTime.MinValue;
			this.filterText = string.Empty;
			CloneToolbox.Clear ();
			foreach (var item in DataCollection) {
				CloneToolbox.Add (item);
			}
		}

		protected virtual bool UpdateMethod (T item, DateTime start, DateTime end) {
			// Returning false by default means any date filter hides every item unless a subclass
			// overrides this.
			return false;
		}
		protected virtual bool DisposePackage (T item, DateTime date) {
			return false;
		}

		public void SearchToolbar (DateTime start, DateTime end) {
			dateFilterEnabled = true;
			rangeFilterEnabled = true;
			startDate = start;
			endDate = end;
			CloneToolbox.Clear ();
			foreach (var item in DataCollection) {
				if (UpdateMethod (item, start, end)) {
					bool visible = true;
					// An empty filterText means no text filter is active.
					if (!string.IsNullOrEmpty (filterText)) {
						visible = TestBuilder (item, filterText);
					}
					if (visible) {
						CloneToolbox.Add (item);
					}
				}
			}
		}

		public void SearchToolbar (DateTime date) {
			dateFilterEnabled = true;
			rangeFilterEnabled = false;
			startDate = date;
			// endDate is not read in single-date mode.
			endDate = DateTime.MinValue;
			CloneToolbox.Clear ();
			foreach (var item in DataCollection) {
				if (DisposePackage (item, date)) {
					bool visible = true;
					if (!string.IsNullOrEmpty (filterText)) {
						visible = TestBuilder (item, filterText);
					}
					if (visible) {
						CloneToolbox.Add (item);
					}
				}
			}
		}
	}
}
