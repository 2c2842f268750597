using System;
using System.Collections.Generic;

namespace merged
{
	/// <summary>
	/// Stand-in written from its callers (DirectoryList.alv, ActionToken.idHandle): the backup
	/// menu's presenter. The entries its sources add, remove and change are shown in the menu,
	/// newest first; choosing one opens it (SaveStore) after closing the one open before
	/// (CloneOutline), and ToggleRegistry closes the open one.
	/// </summary>
	public sealed class FunctionProvider
	{
		private TextFile menu;

		private readonly Dictionary<BitmapConverter, ToolboxQueue> entries = new Dictionary<BitmapConverter, ToolboxQueue>();

		private readonly Dictionary<ToolboxQueue, BitmapConverter> items = new Dictionary<ToolboxQueue, BitmapConverter>();

		private readonly object sync = new object();

		private ToolboxQueue current;

		public void UncheckQueue(TextFile menu, BuilderAttribute[] sources)
		{
			this.menu = menu;
			foreach (BuilderAttribute source in sources)
			{
				source.idHandle += Add;
				source.managerAvailable += Remove;
				source.childOutput += Update;
			}
			menu.SelectedItemChanging = Select;
		}

		public void ToggleRegistry()
		{
			lock (sync)
			{
				current?.CloneOutline();
				current = null;
			}
			menu.LoadActivity = null;
		}

		private void Add(ToolboxQueue entry)
		{
			BitmapConverter item = new BitmapConverter(Compare, SelectionTable.DeleteBitmap);
			lock (sync)
			{
				entries[item] = entry;
				items[entry] = item;
				Fill(entry, item);
			}
			menu.AddDomain(item);
		}

		private void Remove(ToolboxQueue entry)
		{
			BitmapConverter item;
			lock (sync)
			{
				if (!items.TryGetValue(entry, out item))
					return;
				items.Remove(entry);
				entries.Remove(item);
				if (current == entry)
					current = null;
			}
			menu.DeleteBitmap(item);
		}

		private void Update(ToolboxQueue entry)
		{
			lock (sync)
			{
				BitmapConverter item;
				if (items.TryGetValue(entry, out item))
					Fill(entry, item);
			}
		}

		private static void Fill(ToolboxQueue entry, BitmapConverter item)
		{
			item.Name = entry.name;
			item.Description = entry.subtext;
			item.ItemIcon = entry.icon;
			item.Category = entry.category;
		}

		/// <summary>
		/// An entry that refuses (DisableGroup false) is not selected; choosing the open one again
		/// changes nothing.
		/// </summary>
		private void Select(BitmapConverter willSelect, out bool shouldSelect)
		{
			ToolboxQueue entry = null;
			lock (sync)
			{
				if (willSelect != null)
					entries.TryGetValue(willSelect, out entry);
				shouldSelect = entry == null || entry.DisableGroup();
				if (!shouldSelect || entry == current)
					return;
				current?.CloneOutline();
				current = entry;
			}
			entry?.SaveStore();
		}

		/// <summary>
		/// Newest first by the entries' dates.
		/// </summary>
		private int Compare(BitmapConverter a, BitmapConverter b)
		{
			lock (sync)
			{
				ToolboxQueue x, y;
				DateTime aDate = entries.TryGetValue(a, out x) ? x.date : DateTime.MinValue;
				DateTime bDate = entries.TryGetValue(b, out y) ? y.date : DateTime.MinValue;
				return DateTime.Compare(bDate, aDate);
			}
		}
	}
}
