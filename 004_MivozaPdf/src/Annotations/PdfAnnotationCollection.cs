using System;
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// Represents a collection of annotations in a PDF document.
	/// </summary>
	public class PdfAnnotationCollection : Collection<PdfAnnotation>
	{
		PdfPage handler;

		internal PdfAnnotationCollection(PdfPage handler)
		{
			this.handler = handler;
		}

		protected override void InsertItem(int index, PdfAnnotation newItem)
		{
			// An annotation already in the collection is ignored, so adding it twice is a silent
			// no-op rather than a duplicate.
			if (IndexOf(newItem) == -1)
			{
				var tempNotes = handler.ContentStreamContainer[PdfNames.Annots] as PdfCosArray;
				if (tempNotes == null)
				{
					tempNotes = new PdfCosArray();
					handler.ContentStreamContainer[PdfNames.Annots] = tempNotes;
				}

				base.InsertItem(index, newItem);
				newItem.Page = handler;

				// The Annots array may already hold this dictionary, for example when it was read
				// from the file, so it is inserted only when absent to keep one entry per
				// annotation.
				if (tempNotes.IndexOf(newItem.NavigateConfig) == -1)
				{
					tempNotes.Insert(index, newItem.NavigateConfig);
					newItem.NavigateConfig[PdfNames.P] = handler.ContentStreamContainer;
				}
			}
		}

		protected override void SetItem(int index, PdfAnnotation newItem)
		{
			// The outgoing annotation is detached before it is overwritten so it no longer points
			// to this page.
			this[index].Page = null;
			base.SetItem(index, newItem);
			newItem.Page = handler;

			var tempNotes = handler.ContentStreamContainer[PdfNames.Annots] as PdfCosArray;
			if (tempNotes == null)
			{
				tempNotes = new PdfCosArray();
				handler.ContentStreamContainer[PdfNames.Annots] = tempNotes;
			}

			// Replaces the entry at the same position, which relies on the Annots array matching
			// this collection index for index.
			tempNotes[index] = newItem.NavigateConfig;
			newItem.NavigateConfig[PdfNames.P] = handler.ContentStreamContainer;
		}

		protected override void RemoveItem(int index)
		{
			this[index].Page = null;
			base.RemoveItem(index);

			(handler.ContentStreamContainer[PdfNames.Annots] as PdfCosArray).RemoveAt(index);
		}

		protected override void ClearItems()
		{
			// Clears each annotation's /P back-link to the page before the whole Annots entry is
			// dropped.
			for (var index = Count - 1; index >= 0; index--)
				this[index].NavigateConfig[PdfNames.P] = null;
			handler.ContentStreamContainer[PdfNames.Annots] = null;
			base.ClearItems();
		}

		/// <summary>
		/// Moves annotation object on specified step in both PDF array and Collection.
		/// </summary>
		/// <remarks>
		/// .NET collection does not contain MoveItem method in .NET Framework 4.0.
		/// </remarks>
		/// <param name="annotation">Annotation to be moved.</param>
		/// <param name="step">Step can be awhole number(positive or negaitive).</param>
		public bool MoveAnnotation(PdfAnnotation annotation, int step)
		{
			var index = IndexOf(annotation);
			// Rejects unknown annotations, a zero step, and any move whose target falls outside
			// the list; for example, index 2 with step -3 in a list of five returns false.
			if (index == -1 || step == 0 || (index + step < 0 && step < 0) || (index + step >= Count && step > 0))
				return false;
			// The base methods are called directly so the overridden InsertItem and RemoveItem do
			// not touch the Annots array or the page link; the array is moved by hand below.
			base.RemoveItem(index);
			base.InsertItem(index + step, annotation);

			// also move in annotations PDF array
			var tempNotes = handler.ContentStreamContainer[PdfNames.Annots] as PdfCosArray;
			// This assumes the Annots array holds the same order as this collection, so the same
			// index finds the same entry.
			var tempNote = tempNotes[index];
			tempNotes.RemoveAt(index);
			tempNotes.Insert(index + step, tempNote);
			return true;
		}
	}
}
