/*
 * Specializes the generic base for ProjectToken wrappers producing Note results: selection is read
 * from and written to each wrapper's Source.IsSelected, and CheckPage unwraps wrappers into Notes.
 */
using System.Collections.Generic;
using System.Linq;
using norbera.presenter.DataViewModels;
namespace merged
{
    public sealed class ProjectCollection : ProjectEventArgs<ProjectToken, Note>
    {
		private static string variableHandle;

		public ProjectCollection ()
			: base ("PlainSeparatorDVM")
		{
		}

		protected override bool FormatMenuItem (GroupHelper<ProjectToken> dvm)
		{
			return dvm.Source.IsSelected;
		}

		protected override void ConnectLine (GroupHelper<ProjectToken> dvm, bool isSelected)
		{
			dvm.Source.IsSelected = isSelected;
		}

		protected override IList<Note> CheckPage (IList<GroupHelper<ProjectToken>> dvms)
		{
			// Builds a new list in the input's order, taking each wrapper's Source.Source as the
			// Note.
			return dvms.Select (x => x.Source.Source).ToList ();
		}
    }
}
