/*
 * Wraps one optional content group dictionary and exposes its name and usage settings. The
 * visibility, print and export states are read from and written to the View, Print and Export
 * subdictionaries of the Usage dictionary. An absent entry means the default state in each case.
 * DefaultState and Locked are plain fields and are not read from the dictionary here;
 * PdfOptionalContentProperties sets them when it loads a document. A new group gets a fresh
 * resource name and a dictionary whose Type is OCG.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics.OptionalContent {

	public class PdfOptionalContentGroup {

		private PdfCosDictionary          cosDictionary;
		private string                    resourceName;
		private PdfOptionalContentGroupDefaultState defaultState;
		private bool                      locked;

		public PdfOptionalContentGroup() {
			// Guid format "N" gives 32 hex digits with no hyphens, so each new group gets a
			// distinct resource name: /OCG_ followed by those digits.
			resourceName        = "/OCG_" + System.Guid.NewGuid().ToString("N");
			cosDictionary = new PdfCosDictionaryContainer();
			cosDictionary[PdfNames.Type] = PdfNames.OCG;
			defaultState      = PdfOptionalContentGroupDefaultState.On;
			locked = false;
		}

		/// <summary>
		/// A group read from a document starts with DefaultState None and no resource name.
		/// PdfOptionalContentProperties then marks it On or Off from the default configuration.
		/// </summary>
		internal PdfOptionalContentGroup(PdfCosDictionary cosDictionary) {
			this.cosDictionary       = cosDictionary;
			defaultState = PdfOptionalContentGroupDefaultState.None;
		}

		internal PdfCosDictionary CosDictionary {
			get {
				return cosDictionary;
			}
			set {
				cosDictionary = value;
			}
		}

		internal string ResourceName {
			get {
				return resourceName;
			}
			set {
				resourceName = value;
			}
		}

		public string Name {
			get {
				return cosDictionary.ExtractRegistry("/Name", null);
			}
			set {
				// Both empty text and null are refused, and both raise ArgumentNullException.
				if (string.IsNullOrEmpty(value)) {
					throw new System.ArgumentNullException("Name");
				}

				cosDictionary[PdfNames.Name] = new PdfCosString(value);
			}
		}

		public PdfOptionalContentGroupDefaultState DefaultState {
			get {
				return defaultState;
			}
			set {
				defaultState = value;
			}
		}

		public bool Locked {
			get {
				return locked;
			}
			set {
				locked = value;
			}
		}

		/// <summary>
		/// Only the exact values /ON and /OFF change the result. A missing Usage or View
		/// dictionary, or any other value, reads as VisibleWhenOn.
		/// </summary>
		public PdfOptionalContentGroupVisibilityState VisibilityState {
			get {
				PdfOptionalContentGroupVisibilityState state = PdfOptionalContentGroupVisibilityState.VisibleWhenOn;

				PdfCosDictionary cosUsageDictionary = cosDictionary[PdfNames.Usage] as PdfCosDictionary;

				if (cosUsageDictionary != null) {
					PdfCosDictionary cosViewDictionary = cosUsageDictionary[PdfNames.View] as PdfCosDictionary;

					if (cosViewDictionary != null) {
						string viewState = cosViewDictionary.ExtractRegistry("/ViewState", "");

						if (viewState == "/ON") {
							state = PdfOptionalContentGroupVisibilityState.AlwaysVisible;
						} else if (viewState == "/OFF") {
							state = PdfOptionalContentGroupVisibilityState.NeverVisible;
						}
					}
				}

				return state;
			}
			set {
				// Setting the current state does nothing. A missing Usage dictionary reads as
				// VisibleWhenOn, so the VisibleWhenOn branch below is reached only when Usage
				// exists.
				if (value != VisibilityState) {
					PdfCosDictionary cosUsageDictionary = cosDictionary[PdfNames.Usage] as PdfCosDictionary;

					if (cosUsageDictionary == null) {
						// Usage is created only for the two explicit states, so recording the
						// default never adds an empty dictionary.
						if (value == PdfOptionalContentGroupVisibilityState.AlwaysVisible || value == PdfOptionalContentGroupVisibilityState.NeverVisible) {
							cosUsageDictionary = new PdfCosDictionary();
							cosDictionary[PdfNames.Usage] = cosUsageDictionary;
						}
					}

					// Going back to the default clears the View entry by assigning null instead of
					// writing a ViewState. The Usage dictionary itself stays in place.
					if (value == PdfOptionalContentGroupVisibilityState.VisibleWhenOn) {
						cosUsageDictionary[PdfNames.View] = null;
						return;
					}

					PdfCosDictionary cosViewDictionary = cosUsageDictionary[PdfNames.View] as PdfCosDictionary;

					if (cosViewDictionary == null) {
						cosViewDictionary = new PdfCosDictionary();
						cosUsageDictionary[PdfNames.View] = cosViewDictionary;
					}

					// Only NeverVisible reaches this point besides AlwaysVisible, so the choice is
					// between /ON and /OFF.
					cosViewDictionary[PdfNames.ViewState] = value == PdfOptionalContentGroupVisibilityState.AlwaysVisible ? PdfNames.ON : PdfNames.OFF;
				}
			}
		}

		/// <summary>
		/// Uses the same scheme as VisibilityState, applied to Usage/Print and its PrintState
		/// entry: /ON means AlwaysPrint, /OFF means NeverPrint, and anything else means
		/// PrintWhenVisible.
		/// </summary>
		public PdfOptionalContentGroupPrintState PrintState {
			get {
				PdfOptionalContentGroupPrintState state = PdfOptionalContentGroupPrintState.PrintWhenVisible;

				PdfCosDictionary cosUsageDictionary = cosDictionary[PdfNames.Usage] as PdfCosDictionary;

				if (cosUsageDictionary != null) {
					PdfCosDictionary cosPrintDictionary = cosUsageDictionary[PdfNames.Print] as PdfCosDictionary;

					if (cosPrintDictionary != null) {
						string printState = cosPrintDictionary.ExtractRegistry("/PrintState", "");

						if (printState == "/ON") {
							state = PdfOptionalContentGroupPrintState.AlwaysPrint;
						} else if (printState == "/OFF") {
							state = PdfOptionalContentGroupPrintState.NeverPrint;
						}
					}
				}

				return state;
			}
			set {
				// As with visibility, a missing Usage dictionary reads as PrintWhenVisible. An
				// equal value is skipped, so the PrintWhenVisible branch is reached only when
				// Usage exists.
				if (value != PrintState) {
					PdfCosDictionary cosUsageDictionary = cosDictionary[PdfNames.Usage] as PdfCosDictionary;

					if (cosUsageDictionary == null) {
						if (value == PdfOptionalContentGroupPrintState.AlwaysPrint || value == PdfOptionalContentGroupPrintState.NeverPrint) {
							cosUsageDictionary = new PdfCosDictionary();
							cosDictionary[PdfNames.Usage] = cosUsageDictionary;
						}
					}

					if (value == PdfOptionalContentGroupPrintState.PrintWhenVisible) {
						cosUsageDictionary[PdfNames.Print] = null;
						return;
					}

					PdfCosDictionary cosPrintDictionary = cosUsageDictionary[PdfNames.Print] as PdfCosDictionary;

					if (cosPrintDictionary == null) {
						cosPrintDictionary = new PdfCosDictionary();
						cosUsageDictionary[PdfNames.Print] = cosPrintDictionary;
					}

					cosPrintDictionary[PdfNames.PrintState] = value == PdfOptionalContentGroupPrintState.AlwaysPrint ? PdfNames.ON : PdfNames.OFF;
				}
			}
		}

		/// <summary>
		/// Uses the same scheme again, applied to Usage/Export and its ExportState entry, with
		/// ExportWhenVisible as the default.
		/// </summary>
		public PdfOptionalContentGroupExportState ExportState {
			get {
				PdfOptionalContentGroupExportState state = PdfOptionalContentGroupExportState.ExportWhenVisible;

				PdfCosDictionary cosUsageDictionary = cosDictionary[PdfNames.Usage] as PdfCosDictionary;

				if (cosUsageDictionary != null) {
					PdfCosDictionary cosExportDictionary = cosUsageDictionary[PdfNames.Export] as PdfCosDictionary;

					if (cosExportDictionary != null) {
						string exportState = cosExportDictionary.ExtractRegistry("/ExportState", "");

						if (exportState == "/ON") {
							state = PdfOptionalContentGroupExportState.AlwaysExport;
						} else if (exportState == "/OFF") {
							state = PdfOptionalContentGroupExportState.NeverExport;
						}
					}
				}

				return state;
			}
			set {
				if (value != ExportState) {
					PdfCosDictionary cosUsageDictionary = cosDictionary[PdfNames.Usage] as PdfCosDictionary;

					if (cosUsageDictionary == null) {
						if (value == PdfOptionalContentGroupExportState.AlwaysExport || value == PdfOptionalContentGroupExportState.NeverExport) {
							cosUsageDictionary = new PdfCosDictionary();
							cosDictionary[PdfNames.Usage] = cosUsageDictionary;
						}
					}

					// Returning to ExportWhenVisible clears the Export entry by assigning null.
					// The Usage dictionary is left where it is.
					if (value == PdfOptionalContentGroupExportState.ExportWhenVisible) {
						cosUsageDictionary[PdfNames.Export] = null;
						return;
					}

					PdfCosDictionary cosExportDictionary = cosUsageDictionary[PdfNames.Export] as PdfCosDictionary;

					if (cosExportDictionary == null) {
						cosExportDictionary = new PdfCosDictionary();
						cosUsageDictionary[PdfNames.Export] = cosExportDictionary;
					}

					cosExportDictionary[PdfNames.ExportState] = value == PdfOptionalContentGroupExportState.AlwaysExport ? PdfNames.ON : PdfNames.OFF;
				}
			}
		}

	}

}
