/*
 * Serves a list of distinct strings to an NSTableView, one row per string, and keeps a separate
 * list of row indexes that IsRowEnabled reports as disabled.
 */
using AppKit;
using Foundation;
using System;
using System.Collections.Generic;

namespace merged
{

	/// <summary>
	/// Data source that shows a list of strings as the rows of a table view.
	/// </summary>
	public sealed class BitmapTable : NSTableViewDataSource 
	{
		private List<string> _firstItems;
		/// <summary>
		/// Row indexes marked disabled; the Contains checks in the add and remove methods keep each
		/// index at most once.
		/// </summary>
		private List<nint> nativeInts;
		

    public BitmapTable()
    {
      _firstItems = new List<string>();
      nativeInts = new List<nint>();

    }

    public event AssemblyToken ItemsChanged;

    /// <summary>
    /// Marks a row as disabled; a row that is already listed is ignored.
    /// </summary>
    public void ToggleRegistry(nint row)
    {
      if (nativeInts.Contains(row))
        return;

      nativeInts.Add(row);
    }

    public bool IsRowEnabled(nint row) => !nativeInts.Contains(row);

    /// <summary>
    /// Re-enables a row by removing it from the disabled list; an unlisted row is ignored.
    /// </summary>
    public void BuildDisk(nint row)
    {
      if (!nativeInts.Contains(row))
        return;
      nativeInts.Remove(row);
    }

    public void ToggleRegistry(string item)
    {
      // Only strings not already present are appended, so the rows stay distinct, but ItemsChanged
      // is raised even when nothing was added.
      if (!_firstItems.Contains(item))
        _firstItems.Add(item);
		ItemsChanged();
    }

    /// <summary>
    /// For two items, ItemsChanged fires three times: once per item through the single-item
    /// overload, then once more here.
    /// </summary>
    public void ToggleRegistry(string[] items)
    {
      foreach (string item in items)
        ToggleRegistry(item);
		ItemsChanged();
    }

    public void ToggleRegistry()
    {
      _firstItems.Clear();
		ItemsChanged();
    }

    public string GetItem(nint row) => _firstItems[(int) row];

    public override NSObject GetObjectValue(
      NSTableView tableView,
      NSTableColumn tableColumn,
      nint row)
    {
      // The row is cast to int and used directly as the list index.
      return (NSObject) new NSString(_firstItems[(int) row]);
    }

    /// <summary>
    /// Specifies the total number of rows managed by data source.
    /// </summary>
    public override nint GetRowCount(NSTableView tableView) => (nint) _firstItems.Count;
  }
}
