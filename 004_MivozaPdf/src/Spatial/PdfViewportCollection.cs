/*
 * Keeps a list of PdfViewport objects in step with a COS array of viewport dictionaries. The
 * internal constructor wraps an existing array and builds a viewport for each dictionary in it.
 * The overrides then mirror insertions, removals and clears into that array.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core.Cos;
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Spatial
{
	/// <summary>
	/// Represents collection of viewports.
	/// </summary>
	public class PdfViewportCollection : System.Collections.ObjectModel.Collection<PdfViewport>
	{
		#region Ctors...

		/// <summary>
		/// Initializes a new viewport collection instance.
		/// </summary>
		public PdfViewportCollection()
		{
			handler = new PdfCosArray();
		}

		#endregion

		#region Internal properties...

		private PdfCosArray handler;

		/// <summary>
		/// Returns current code handler.
		/// </summary>
		internal PdfCosArray CheckActivator
		{
			get
			{
				return handler;
			}
		}

		#endregion

		#region Internal ctors...

		internal PdfViewportCollection(PdfCosArray handler)
		{
			this.handler = handler;

			// base.InsertItem is called directly so that the override does not try to add the
			// dictionary back into the array it was read from. Non-dictionary entries are skipped.
			for (int i = 0; i < handler.Length; ++i)
			{
				PdfCosDictionary viewport = handler[i] as PdfCosDictionary;

				if (viewport != null)
				{
					PdfViewport v = new PdfViewport(viewport);

					base.InsertItem(i, v);
				}
			}
		}

		#endregion

		#region Protected methods...

		protected override void InsertItem(int index, PdfViewport newViewport)
		{
			base.InsertItem(index, newViewport);

			// The IndexOf check stops a dictionary that is already in the array from being added a
			// second time.
			if (handler.IndexOf(newViewport.SearchBuilder) == - 1)
			{
				handler.Insert(index, newViewport.SearchBuilder);
			}
		}

		protected override void SetItem(int index, PdfViewport viewport)
		{
			base.SetItem(index, viewport);
		}

		protected override void RemoveItem(int index)
		{
			// The item is taken before removal because afterwards the index points at the next
			// element. The array entry is then removed by its dictionary, not by position.
			PdfViewport removed = this[index];

			base.RemoveItem(index);

			handler.Remove(removed.SearchBuilder);
		}

		protected override void ClearItems() 
		{
			base.ClearItems();

			handler.Clear();
		}

		#endregion
	}
}
