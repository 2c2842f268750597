/*
 * Keeps a list of group wrappers in step with a COS array of their dictionaries. Insertions,
 * replacements, removals and clears are applied to both.
 */
using System.Collections.ObjectModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics.OptionalContent {

	internal class PdfOptionalContentGroupList : Collection<PdfOptionalContentGroup> {

		private PdfCosArray cosOCGArray;

		internal PdfOptionalContentGroupList() {
			cosOCGArray = new PdfCosArray();
		}

		/// <summary>
		/// If the dictionary has no OCGs array, an empty one is created and stored in it. Entries
		/// that are not dictionaries are skipped. base.InsertItem bypasses the override, so loading
		/// leaves the array untouched.
		/// </summary>
		internal PdfOptionalContentGroupList(PdfCosDictionary cosOCPropertiesDictionary) {
			cosOCGArray = cosOCPropertiesDictionary[PdfNames.OCGs] as PdfCosArray;

			if (cosOCGArray == null) {
				cosOCGArray = new PdfCosArray();
				cosOCPropertiesDictionary[PdfNames.OCGs] = cosOCGArray;
			}

			int i = 0;
			while (i < cosOCGArray.Length) {
				PdfCosDictionary cosOCG = cosOCGArray[i] as PdfCosDictionary;

				if (cosOCG != null) {
					PdfOptionalContentGroup group = new PdfOptionalContentGroup(cosOCG);
					base.InsertItem(Count, group);
				}

				++i;
			}
		}

		internal PdfCosArray CosOCGArray {
			get {
				return cosOCGArray;
			}
			set {
				cosOCGArray = value;
			}
		}

		/// <summary>
		/// Each side checks for duplicates on its own. A group already in the list can therefore
		/// still have its dictionary added to the array. An index past the array's length appends
		/// instead.
		/// </summary>
		protected override void InsertItem(int index, PdfOptionalContentGroup newItem) {
			if (IndexOf(newItem) == -1) {
				base.InsertItem(index, newItem);
			}

			if (cosOCGArray.IndexOf(newItem.CosDictionary) == -1) {
				if (index > cosOCGArray.Length) {
					cosOCGArray.Add(newItem.CosDictionary);
				} else {
					cosOCGArray.Insert(index, newItem.CosDictionary);
				}
			}
		}

		protected override void SetItem(int index, PdfOptionalContentGroup newItem) {
			base.SetItem(index, newItem);
			cosOCGArray[index] = newItem.CosDictionary;
		}

		protected override void RemoveItem(int index) {
			base.RemoveItem(index);
			cosOCGArray.RemoveAt(index);
		}

		protected override void ClearItems() {
			base.ClearItems();
			cosOCGArray.Clear();
		}

		/// <summary>
		/// Finds the dictionary's position in the array and returns the wrapper at that same
		/// position, or null if the dictionary is not there.
		/// </summary>
		internal PdfOptionalContentGroup GetOptionalContentGroupForCosObject(PdfCosObject cosOCG) {
			PdfOptionalContentGroup group = null;

			int index = cosOCGArray.IndexOf(cosOCG);

			if (index != -1) {
				group = base[index];
			}

			return group;
		}

	}

}
