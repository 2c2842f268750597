using System;

namespace merged
{
	/// <summary>
	/// One calendar of the appointments: its id (bgg), name (bgh) and the store that holds it
	/// (uriList). Two entries with the same three values are equal, so the calendar list can drop
	/// repeats with Distinct.
	/// </summary>
	public sealed class ActionManager : IEquatable<ActionManager>
	{
		public readonly int bgg;

		public readonly string bgh;

		public readonly string uriList;

		public ActionManager(int id, string name, string store)
		{
			bgg = id;
			bgh = name;
			uriList = store;
		}

		public bool Equals(ActionManager other)
		{
			return other != null && bgg == other.bgg && string.Equals(bgh, other.bgh) && string.Equals(uriList, other.uriList);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as ActionManager);
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(bgg, bgh, uriList);
		}
	}
}
