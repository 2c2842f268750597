/*
 * Holds a title plus either a source item or, for a group entry, no source; which constructor is
 * used decides IsGroup.
 */
namespace merged
{
	public sealed class Builder<A>
	{
		string title;

		public string Title { get => title; private set => title = value; }

		bool isGroup;

		public bool IsGroup { get => isGroup; private set => isGroup = value; }

		A source;

		public A Source { get => source; private set => source = value; }

		public Builder(string titleText, A sourceItem) : base()
		{
			Title = titleText;
			IsGroup = false;
			Source = sourceItem;
		}

		public Builder(string titleText) : base()
		{
			Title = titleText;
			IsGroup = true;
			// Group entries carry default(A), which is null when A is a reference type.
			Source = default(A);
		}
	}
}
