/*
 * A row adapter for DockingPaneProvider rows. The selected state is stored on each row's source,
 * and chosen rows are mapped back to the ActionManager they wrap.
 */
using System.Collections.Generic;
using System.Linq;
using norbera.presenter.DataViewModels;

namespace merged
{
	public sealed class ResourceSerializer : PartitionEventArgs<DockingPaneProvider, ActionManager>
	{
		static string idHandle;

		public ResourceSerializer() : base(MemoryDesigner.PublishResource(147677)) { }

		/// <summary>
		/// Selection is read from the source object, so rows that share a source share its selected
		/// state.
		/// </summary>
		protected override bool DeleteBitmap(Builder<DockingPaneProvider> row) => row.Source.IsSelected;

		/// <summary>
		/// Writing the flag changes the shared source object, not the row wrapper.
		/// </summary>
		protected override void AddDomain(Builder<DockingPaneProvider> row, bool selected) => row.Source.IsSelected = selected;

		/// <summary>
		/// Gives one ActionManager per row, in row order.
		/// </summary>
		protected override IList<ActionManager> UncheckEditor(IList<Builder<DockingPaneProvider>> rows)
					=> rows.Select(row => row.Source.Source).ToList();
	}
}
