/*
 * Holds a document's optional content properties: the full group list, the ON, OFF and Locked
 * lists of the default configuration, and the display tree built from its Order array. Each list
 * shares its COS array with the dictionary, so changes made through a list show up directly in the
 * dictionary. The parameterless constructor builds a new, empty structure. The other constructor
 * reads an existing dictionary and creates any missing arrays in place.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics.OptionalContent {

	public class PdfOptionalContentProperties {

		private PdfCosDictionary          cosDictionary;
		private PdfOptionalContentGroupList groups;
		private PdfOptionalContentGroupList onGroups;
		private PdfOptionalContentGroupList offGroups;
		private PdfOptionalContentGroupList lockedGroups;
		private PdfOptionalContentDisplayTree displayTree;

		public PdfOptionalContentProperties() {
			cosDictionary = new PdfCosDictionaryContainer();
			groups        = new PdfOptionalContentGroupList();
			// Storing the list's own array object means the OCGs entry follows any later change to
			// groups.
			cosDictionary[PdfNames.OCGs] = groups.CosOCGArray;

			PdfCosDictionary cosDefaultConfig      = new PdfCosDictionary();
			cosDefaultConfig[PdfNames.Name]        = new PdfCosString("MIVOZA.PDF:OptionalContent");
			onGroups        = new PdfOptionalContentGroupList();
			cosDefaultConfig[PdfNames.ON]          = onGroups.CosOCGArray;
			offGroups      = new PdfOptionalContentGroupList();
			cosDefaultConfig[PdfNames.OFF]         = offGroups.CosOCGArray;
			lockedGroups = new PdfOptionalContentGroupList();
			cosDefaultConfig[PdfNames.Locked]      = lockedGroups.CosOCGArray;
			cosDictionary[PdfNames.D]     = cosDefaultConfig;
			displayTree       = new PdfOptionalContentDisplayTree();
		}

		internal PdfOptionalContentProperties(PdfCosDictionary cosDictionary) {
			this.cosDictionary = cosDictionary;

			groups = new PdfOptionalContentGroupList(cosDictionary);

			PdfCosDictionary cosDefaultConfig = cosDictionary[PdfNames.D] as PdfCosDictionary;

			if (cosDefaultConfig == null) {
				cosDefaultConfig = new PdfCosDictionary();
				cosDictionary[PdfNames.D] = cosDefaultConfig;
			}

			// When there is no ON array, every group is treated as on. Those groups are then added
			// to onGroups, which fills the newly created ON array with their dictionaries.
			bool allOn = false;

			PdfCosArray cosOnArray = cosDefaultConfig[PdfNames.ON] as PdfCosArray;

			if (cosOnArray == null) {
				cosOnArray = new PdfCosArray();
				cosDefaultConfig[PdfNames.ON] = cosOnArray;
				allOn  = true;
			}

			// onGroups starts empty and then takes the document's array, so the loop below only
			// adds wrappers. InsertItem finds dictionaries that are already present and does not
			// add them to the array again.
			onGroups = new PdfOptionalContentGroupList();
			onGroups.CosOCGArray = cosOnArray;

			PdfCosArray cosOffArray = cosDefaultConfig[PdfNames.OFF] as PdfCosArray;

			if (cosOffArray == null) {
				cosOffArray = new PdfCosArray();
				cosDefaultConfig[PdfNames.OFF] = cosOffArray;
			}

			offGroups = new PdfOptionalContentGroupList();
			offGroups.CosOCGArray  = cosOffArray;

			PdfCosArray cosLockedArray = cosDefaultConfig[PdfNames.Locked] as PdfCosArray;

			if (cosLockedArray == null) {
				cosLockedArray = new PdfCosArray();
				cosDefaultConfig[PdfNames.Locked] = cosLockedArray;
			}

			lockedGroups = new PdfOptionalContentGroupList();
			lockedGroups.CosOCGArray      = cosLockedArray;

			int i = 0;
			while (i < groups.Count) {
				if (cosOnArray.IndexOf(groups[i].CosDictionary) != -1 || allOn) {
					groups[i].DefaultState = PdfOptionalContentGroupDefaultState.On;
					onGroups.Add(groups[i]);
				}

				// A group listed in both ON and OFF ends with DefaultState Off, because this check
				// runs second, and it sits in both lists.
				if (cosOffArray.IndexOf(groups[i].CosDictionary) != -1) {
					groups[i].DefaultState = PdfOptionalContentGroupDefaultState.Off;
					offGroups.Add(groups[i]);
				}

				// Locked is set only for groups found in the Locked array. All other parsed groups
				// keep the field's default value.
				if (cosLockedArray.IndexOf(groups[i].CosDictionary) != -1) {
					groups[i].Locked = true;
					lockedGroups.Add(groups[i]);
				}

				++i;
			}

			PdfCosArray cosOrderArray = cosDefaultConfig[PdfNames.Order] as PdfCosArray;

			// A missing Order array is created empty, and the display tree then starts with no
			// nodes.
			if (cosOrderArray == null) {
				cosOrderArray = new PdfCosArray();
				cosDefaultConfig[PdfNames.Order] = cosOrderArray;
			}

			displayTree = new PdfOptionalContentDisplayTree(cosOrderArray, groups);
		}

		internal PdfCosDictionary CosDictionary {
			get {
				return cosDictionary;
			}
			set {
				cosDictionary = value;
			}
		}

		internal PdfOptionalContentGroupList Groups {
			get {
				return groups;
			}
		}

		internal PdfOptionalContentGroupList OnGroups {
			get {
				return onGroups;
			}
		}

		internal PdfOptionalContentGroupList OffGroups {
			get {
				return offGroups;
			}
		}

		internal PdfOptionalContentGroupList LockedGroups {
			get {
				return lockedGroups;
			}
		}

		public PdfOptionalContentDisplayTree DisplayTree {
			get {
				return displayTree;
			}
		}

	}

}
