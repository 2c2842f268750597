using System;
using merged;
using Xunit;

namespace LogMate.Tests
{
	/// <summary>
	/// 002_merged, files A to D: the string list data source behind the program's picker tables.
	/// </summary>
	public class MergedADTests
	{
		[Fact]
		public void StringListKeepsDistinctItemsAndDisabledRows ()
		{
			var source = new BitmapTable ();
			int changes = 0;
			source.ItemsChanged += () => changes++;

			source.ToggleRegistry (new [] { "a", "b", "a" });
			Assert.Equal (2, (int) source.GetRowCount (null));
			Assert.Equal ("b", source.GetItem (1));
			// One change per item offered, duplicates included, then one for the whole list.
			Assert.Equal (4, changes);

			source.ToggleRegistry ((nint) 1);
			Assert.False (source.IsRowEnabled (1));
			// Clearing the items keeps the disabled rows for the next list.
			source.ToggleRegistry ();
			Assert.Equal (0, (int) source.GetRowCount (null));
			Assert.False (source.IsRowEnabled (1));
			source.BuildDisk (1);
			Assert.True (source.IsRowEnabled (1));
		}
	}
}
