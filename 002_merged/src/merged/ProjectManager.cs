/*
 * Abstract generic base that keeps a source value set at construction and groups items by the
 * first character of their title, raising a change notification whenever the group name is
 * assigned.
 */
namespace merged
{
	public abstract class ProjectManager<TSource>
		:
			ConfigLoader,
			StubCollection
	{
		#region Fields

		TSource source;
		string groupName;

		#endregion

		#region Constructors

		protected ProjectManager (int id, string title, TSource value)
			: base (id, title)
		{
			Source = value;

			// A null or empty title leaves GroupName null, so no notification is raised; a title
			// of "Alpha" gives "A".
			if (!string.IsNullOrEmpty
					(Title))
				GroupName = Title.Substring
					(0, 1);
		}

		#endregion

		#region Properties

		public TSource Source {
			get { return source; }

			private set { source = value; }
		}

		public string GroupName {
			get { return groupName; }

			set {
				groupName = value;
				OnPropertyChanged(WindowSite.FormatMenuItem(66939));
			}
		}

		#endregion
	}
}
