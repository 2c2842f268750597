/*
 * Wraps an ActionManager as a list item, using its bgg as id and bgh as title, with FormatMenuItem
 * text filling in an empty title or group.
 */
using norbera.presenter;

namespace merged
{
	public sealed class AspectTree
		:
			ProjectManager<ActionManager>
	{
		#region Constructors

		public AspectTree (ActionManager action)
			: base (action.bgg, action.bgh, action)
		{
			Title = string.IsNullOrEmpty
						(action.bgh)
						? WindowSite.FormatMenuItem
							(67241)
						: action.bgh;

			// Replaces the first-letter GroupName that the base constructor derives from bgh.
			GroupName = string.IsNullOrEmpty
							(action.uriList)
							? WindowSite.FormatMenuItem
								(67256)
							: action.uriList;
		}

		#endregion
	}
}
