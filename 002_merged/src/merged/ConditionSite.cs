using System;

namespace merged
{
	/// <summary>
	/// A backup source as the source list shows it: its state flags, name, date and grouping, and
	/// the calls that open (ConnectLine), load (fbs) and cancel (CheckPage) it. ExtractPlugin is
	/// raised when the source changes.
	/// </summary>
	public interface ConditionSite
	{
		bool ready { get; }

		bool attention { get; }

		bool working { get; }

		DriveHelper source { get; }

		string name { get; }

		DateTime date { get; }

		string groupKey { get; }

		string subtext { get; }

		PaneLoader icon { get; }

		bool FormatMenuItem();

		void ConnectLine();

		void fbs();

		void CheckPage();

		event Action<ConditionSite> ExtractPlugin;
	}
}
