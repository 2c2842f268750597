/*
 * Event arguments describing a selection. The sequence constructor stores the items with their
 * count and marks a multi-selection, and the single-item constructor stores one item with a count
 * of one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace merged
{
	public sealed class GroupTable<A> : EventArgs
	{
		IEnumerable<A> items;

		public IEnumerable<A> Items { get => items; private set => items = value; }

		A item;

		public A Item { get => item; private set => item = value; }

		int totalSelected;

		public int TotalSelected { get => totalSelected; private set => totalSelected = value; }

		bool isMultiSelection;

		public bool IsMultiSelection { get => isMultiSelection; private set => isMultiSelection = value; }

		public GroupTable(IEnumerable<A> selection) : base()
		{
			IsMultiSelection = true;
			// Count() enumerates the selection here, and a lazy query kept in Items is enumerated
			// again on later use.
			TotalSelected = selection.Count();
			Items = selection;
		}

		public GroupTable(A selection) : base()
		{
			Item = selection;
			TotalSelected = 1;
			IsMultiSelection = false;
		}
	}
}
