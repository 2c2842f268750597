/*
 * A row adapter for VoicemailVM groups. Each row's selected flag is read from and written to its
 * ActionSettings source, and chosen rows are turned back into the VoicemailVM[] groups they wrap.
 */
using AppKit;
using System.Collections.Generic;
using System.Linq;
using norbera.presenter.DataViewModels;

namespace merged
{
	public sealed class FormInfo : PartitionEventArgs<ActionSettings, VoicemailVM[]>
	{
		static string idHandle;

		public FormInfo() : base(MemoryDesigner.PublishResource(146622)) { }

		/// <summary>
		/// Selection is kept on the source object, not the row, so every row that wraps the same
		/// source reports the same state.
		/// </summary>
		protected override bool DeleteBitmap(Builder<ActionSettings> row) => row.Source.IsSelected;

		protected override void AddDomain(Builder<ActionSettings> row, bool selected)
		{
			row.Source.IsSelected = selected;
		}

		/// <summary>
		/// Returns one group per row, in row order; a list of three rows gives three arrays.
		/// </summary>
		protected override IList<VoicemailVM[]> UncheckEditor(IList<Builder<ActionSettings>> rows) =>
			rows.Select(row => row.Source.Source).ToList();
	}
}
