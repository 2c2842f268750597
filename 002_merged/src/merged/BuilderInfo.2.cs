/*
 * Keeps a filtered view of the items loaded by Stub, combining a lowercased text search with a
 * single-date or date-range filter. Each filter call stores its criteria, then rebuilds
 * FilteredItems by checking the other stored criterion too, so text and date filters stack.
 * Derived classes supply the actual tests by overriding MatchesText, IsInRange and IsOnDate. After
 * every Load, OnLoaded clears all criteria.
 */
using System;
using System.Collections.ObjectModel;

namespace merged
{
	public abstract class BuilderInfo<TSource, TItem>
		:
			Stub<TSource, TItem>
		where TItem : ConfigLoader
	{
		#region Fields

		/// <summary>
		/// Criteria remembered between calls so that a later text or date filter can reapply the
		/// earlier one.
		/// </summary>
		bool isDateFiltered;
		bool isDateRange;
		DateTime startDate;
		DateTime endDate;
		string searchText;

		#endregion

		#region Methods

		protected override void OnLoaded ()
		{
			ResetFilter ();
		}

		/// <summary>
		/// Search draws from this collection, while FilterByRange, FilterByDate and ResetFilter
		/// always draw from items.
		/// </summary>
		protected virtual ObservableCollection<TItem> GetSearchSource ()
		{
			return items;
		}

		public void Search (string text)
		{
			// Lowercasing here means MatchesText receives lowercase text, and searchText keeps it
			// for later date filters.
			if (!string.IsNullOrEmpty
					(text))
				text = text.ToLower
					();

			searchText = text;

			var candidates = GetSearchSource ();

			FilteredItems.Clear ();
			// An empty or null text applies only the date filter; for example, an active
			// single-date filter keeps just the items for which IsOnDate is true.
			if (string.IsNullOrEmpty
					(text)) {
				foreach (var item in candidates) {
					var include = true;
					if (isDateFiltered) {
						include = isDateRange
								? IsInRange
									(item, startDate, endDate)
								: IsOnDate
									(item, startDate);
					}

					if (include)
						FilteredItems.Add
							(item);
				}
			}
			else {
				foreach (var item in candidates) {
					if (MatchesText
						(item, text)) {
						var include = true;
						if (isDateFiltered) {
							include = isDateRange
									? IsInRange
										(item, startDate, endDate)
									: IsOnDate
										(item, startDate);
						}

						if (include)
							FilteredItems.Add
								(item);
					}
				}
			}
		}

		/// <summary>
		/// The default accepts every item, so text search has no effect unless this is overridden.
		/// </summary>
		protected virtual bool MatchesText (TItem item,
											string text)
		{
			return true;
		}

		/// <summary>
		/// Clears every criterion and copies all items back into FilteredItems in their original
		/// order.
		/// </summary>
		public void ResetFilter ()
		{
			searchText = string.Empty;
			isDateFiltered = false;
			isDateRange = false;
			startDate = DateTime.MinValue;
			endDate = DateTime.MinValue;

			FilteredItems.Clear ();
			foreach (
				var item in items) FilteredItems.Add
				(item);
		}

		/// <summary>
		/// The default rejects every item, so a date filter leaves FilteredItems empty unless this
		/// is overridden.
		/// </summary>
		protected virtual bool IsInRange (TItem item,
											DateTime start,
											DateTime end)
		{
			return false;
		}

		protected virtual bool IsOnDate (TItem item, DateTime date)
		{
			return false;
		}

		/// <summary>
		/// Applies the range and keeps any stored search; for example, after Search("ABC"), only
		/// in-range items matching "abc" remain.
		/// </summary>
		public void FilterByRange (DateTime start,
										DateTime end)
		{
			isDateFiltered = true;
			isDateRange = true;
			startDate = start;
			endDate = end;

			FilteredItems.Clear ();
			foreach (var item in items) {
				if (IsInRange
					(item, start, end)) {
					var include = true;
					if (!string.IsNullOrEmpty
							(searchText))
						include = MatchesText
							(item, searchText);

					if (include)
						FilteredItems.Add
							(item);
				}
			}
		}

		/// <summary>
		/// endDate is reset to MinValue because single-date mode ignores it.
		/// </summary>
		public void FilterByDate (DateTime date)
		{
			isDateFiltered = true;
			isDateRange = false;
			startDate = date;
			endDate = DateTime.MinValue;

			FilteredItems.Clear ();
			foreach (var item in items) {
				if (IsOnDate
					(item, date)) {
					var include = true;
					if (!string.IsNullOrEmpty
							(searchText))
						include = MatchesText
							(item, searchText);

					if (include)
						FilteredItems.Add
							(item);
				}
			}
		}

		#endregion
	}
}
