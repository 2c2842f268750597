using System;
using norbera.presenter;

namespace merged
{
	/// <summary>
	/// One entry of the sources list: a device or a backup, with what the list shows of it and
	/// the actions the list runs on it.
	/// </summary>
	public interface ToolboxQueue
	{
		bool ready { get; }

		bool attention { get; }

		bool working { get; }

		CommandType source { get; }

		string name { get; }

		string subtext { get; }

		DateTime date { get; }

		string groupKey { get; }

		ActionScope category { get; }

		MenuSerializer icon { get; }

		DetailsVM details { get; }

		bool DisableGroup ();

		void SaveStore ();

		void ResolvePane ();

		void CloneOutline ();
	}
}
