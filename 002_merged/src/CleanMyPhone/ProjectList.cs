/*
 * Keeps a list of views handed in by SplitCommand and shows or hides all of them when
 * ResolveTextFile is set, so SplitCommand has to come first.
 */
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using merged;

namespace CleanMyPhone
{
	public sealed class ProjectList
	{
		private List<NSView> _listItems;

		public ProjectList()
		{
		}

		public void SplitCommand (List<NSView> listItems)
		{
			_listItems = listItems;
		}

		public bool ResolveTextFile {
			set {
				IconStream.ResolveTextFile (() => {
					// Set all items' visibility to value
					_listItems.ForEach (x => x.Hidden = !value);
				});
			}
		}
	}
}
