using System;
using System.Collections.Generic;
using Reincubate.Presenter.Presenter.Views.Collections;

namespace merged
{
	/// <summary>
	/// The overview screen as its presenter sees it (OverviewTabController implements it;
	/// OutlineInfo drives it): the close request, the wait box and the list of items.
	/// </summary>
	public interface PcitureDictionary
	{
		event Action CloseRequested;

		bool IsWaiting { set; }

		void UpdateItems (IEnumerable<AddinCollection> items);
	}
}
