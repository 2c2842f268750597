/*
 * Binds the base class's hooks to BookmarkInvoker entries, keeping selection in each wrapped
 * IsSelected flag.
 */
using System.Collections.Generic;
using System.Linq;

using norbera.presenter.DataViewModels;

namespace merged
{
    public sealed class DialogScope : PartitionEventArgs<BookmarkInvoker, Contact>
	{
		public DialogScope() : base(MemoryDesigner.PublishResource(147045))
		{
		}

		protected override bool DeleteBitmap(Builder<BookmarkInvoker> item)
		{
			return item.Source.IsSelected;
		}

		protected override void AddDomain(Builder<BookmarkInvoker> item, bool value)
		{
			item.Source.IsSelected = value;
		}

		protected override IList<Contact> UncheckEditor(IList<Builder<BookmarkInvoker>> list)
		{
			// Maps each entry in the given list, in order, to its inner Contact without checking
			// selection.
			return (from item in list
				select item.Source.Source).ToList<Contact>();
		}
	}
}
