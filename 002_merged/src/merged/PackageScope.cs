/*
 * Loads a source list into groups and items built by derived classes, then rebuilds the items for
 * a search text or chosen group. Load builds groups from the whole source and shows the first
 * group's items; Filter and SelectGroup rebuild Items from the stored source. Items being replaced
 * are deselected after removal.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace merged
{
	public abstract class PackageScope<TSource, TItem>
		where TItem : ConfigLoader
	{
		#region Fields

		protected IList<TSource> source;
		readonly ObservableCollection<FunctionDesigner> groups = new ObservableCollection<FunctionDesigner>();
		readonly ObservableCollection<TItem> items = new ObservableCollection<TItem>();

		#endregion

		#region Properties

		public ObservableCollection<FunctionDesigner> Groups {
			get { return groups; }
		}

		public ObservableCollection<TItem> Items {
			get { return items; }
		}

		/// <summary>
		/// Returns a new array each read, so changes to it do not reach the stored list.
		/// </summary>
		public TSource[] SourceItems {
			get { return source.ToArray(); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// A null list is ignored and the previous source, groups and items stay in place.
		/// </summary>
		public void Load(IList<TSource> a)
		{
			if (a == null) {
				return;
			}

			source = a;

			LoadGroups(a);
			// With no groups created, CreateItems receives a null group.
			LoadItems(a, Groups.Count == 0 ? null : Groups[0]);
		}

		/// <summary>
		/// Does nothing until a non-empty source is loaded; otherwise Matches receives the
		/// lowercased text and the matching entries go to the given group.
		/// </summary>
		public void Filter(string text, FunctionDesigner group)
		{
			if ((source == null) || (source.Count() == 0)) {
				return;
			}

			IEnumerable<TSource> e = null;
			if (!string.IsNullOrEmpty(text)) {
				e = source.Where(_ => Matches(text.ToLower(), _));
			}
			else
				e = source;

			LoadItems(e, group);
		}

		public void SelectGroup(FunctionDesigner group)
		{
			LoadItems(source, group);
		}

		protected abstract bool Matches(string text, TSource entry);

		protected abstract FunctionDesigner[] CreateGroups(IEnumerable<TSource> a);

		protected abstract TItem[] CreateItems(IEnumerable<TSource> a, FunctionDesigner group);

		void LoadGroups(IEnumerable<TSource> a)
		{
			Groups.Clear();

			if (a == null) {
				return;
			}

			foreach (var item in CreateGroups(a)) {
				Groups.Add(item);
			}
		}

		/// <summary>
		/// Deselecting removed items raises their PropertyChanged, so, for example, a
		/// DeviceSettings clears its calls' selected flags.
		/// </summary>
		void LoadItems(IEnumerable<TSource> a, FunctionDesigner group)
		{
			var previous = Items.ToList();
			Items.Clear();

			previous.ForEach(_ => _.IsSelected = false);

			if (a == null) {
				return;
			}

			foreach (var item in CreateItems(a, group)) {
				Items.Add(item);
			}
		}

		#endregion
	}
}
