// An item of the document outline (bookmarks); missing from the tree, written from its callers.
using Mivoza.Pdf.Actions;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Destinations;

namespace Mivoza.Pdf
{
	/// <summary>
	/// An outline (bookmark) item.
	/// </summary>
	public class PdfOutlineItem
	{
		private PdfCosDictionaryContainer cosDictionary;
		private PdfOutlineItemCollection items;
		private PdfOutlineItem parent;
		private PdfAction action;
		private PdfDestination destination;

		/// <summary>
		/// A new, empty item.
		/// </summary>
		public PdfOutlineItem()
		{
			cosDictionary = new PdfCosDictionaryContainer();
			items = new PdfOutlineItemCollection(this);
		}

		/// <summary>
		/// An item of a loaded outline.
		/// </summary>
		internal PdfOutlineItem(PdfCosDictionary dictionary)
		{
			cosDictionary = dictionary as PdfCosDictionaryContainer ?? new PdfCosDictionaryContainer(dictionary);
			items = new PdfOutlineItemCollection(this);
			PdfCosDictionary actionDictionary = cosDictionary[PdfNames.A] as PdfCosDictionary;
			if (actionDictionary != null)
				action = PdfAction.CreateAction(actionDictionary);
			PdfCosArray destinationArray = cosDictionary[PdfNames.Dest] as PdfCosArray;
			if (destinationArray != null && destinationArray.Length > 0)
			{
				if (destinationArray[0] is PdfCosNumber)
					destination = new PdfPageNumberDestination(destinationArray);
				else
					destination = new PdfPageDirectDestination(destinationArray);
			}
			else
			{
				PdfCosString name = cosDictionary[PdfNames.Dest] as PdfCosString;
				if (name != null)
					destination = new PdfNamedDestination() { DisposePane = name };
			}
		}

		/// <summary>
		/// The item's dictionary.
		/// </summary>
		internal PdfCosDictionaryContainer SplitMenu
		{
			get { return cosDictionary; }
		}

		/// <summary>
		/// The item's dictionary.
		/// </summary>
		internal PdfCosDictionaryContainer CosDictionary
		{
			get { return cosDictionary; }
		}

		/// <summary>
		/// The child items.
		/// </summary>
		public PdfOutlineItemCollection Items
		{
			get { return items; }
		}

		/// <summary>
		/// The parent item; null at the top level.
		/// </summary>
		public PdfOutlineItem Parent
		{
			get { return parent; }
			internal set
			{
				parent = value;
				cosDictionary[PdfNames.Parent] = value == null ? null : value.cosDictionary;
			}
		}

		/// <summary>
		/// The text shown.
		/// </summary>
		public string Title
		{
			get
			{
				PdfCosString title = cosDictionary[PdfNames.GetMatchingName("/Title")] as PdfCosString;
				if (title == null)
					return null;
				return title.Value ?? NetStandard.EditorTable.CheckActivator(title.BinaryValue, 0, title.BinaryValue.Length);
			}
			set { cosDictionary[PdfNames.GetMatchingName("/Title")] = value == null ? null : new PdfCosString(value); }
		}

		/// <summary>
		/// The action run when the item is clicked.
		/// </summary>
		public PdfAction Action
		{
			get { return action; }
			set
			{
				action = value;
				cosDictionary[PdfNames.A] = value == null ? null : value.CosAction;
			}
		}

		/// <summary>
		/// Where the item goes when clicked.
		/// </summary>
		public PdfDestination Destination
		{
			get { return destination; }
			set
			{
				destination = value;
				PdfNamedDestination named = value as PdfNamedDestination;
				if (value == null)
					cosDictionary[PdfNames.Dest] = null;
				else if (named != null)
					cosDictionary[PdfNames.Dest] = named.DisposePane;
				else
					cosDictionary[PdfNames.Dest] = value.SplitMenu;
			}
		}
	}
}
