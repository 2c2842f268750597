/*
 * A public list of groups that callers cannot change. Inserting or replacing an item throws unless
 * AllowInsert is true, and removing or clearing always throws. A side dictionary maps names to
 * groups for lookup.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Mivoza.Pdf.Graphics.OptionalContent {

	public class PdfOptionalContentGroupCollection : Collection<PdfOptionalContentGroup> {

		private bool                                          allowInsert;
		private Dictionary<string, PdfOptionalContentGroup>   groupsByName;

		internal PdfOptionalContentGroupCollection() {
			allowInsert         = false;
			groupsByName = new Dictionary<string, PdfOptionalContentGroup>();
		}

		internal bool AllowInsert {
			get {
				return allowInsert;
			}
			set {
				allowInsert = value;
			}
		}

		/// <summary>
		/// Returns null for an unknown name instead of throwing.
		/// </summary>
		internal PdfOptionalContentGroup this[string name] {
			get {
				PdfOptionalContentGroup group = null;
				groupsByName.TryGetValue(name, out group);

				return group;
			}
		}

		/// <summary>
		/// Add runs through InsertItem, so AllowInsert must be true first; otherwise this throws
		/// before the name is recorded. A repeated name points to the newest group, while the older
		/// group stays in the list.
		/// </summary>
		internal void AddGroup(string name, PdfOptionalContentGroup group) {
			Add(group);
			this.groupsByName[name] = group;
		}

		protected override void InsertItem(int index, PdfOptionalContentGroup item) {
			if (!allowInsert) {
				throw new NotSupportedException("Optional content groups cannot be inserted in the collection.");
			}

			base.InsertItem(index, item);
		}

		protected override void SetItem(int index, PdfOptionalContentGroup item) {
			if (!allowInsert) {
				throw new NotSupportedException("Optional content groups cannot be inserted in the collection.");
			}

			base.SetItem(index, item);
		}

		protected override void ClearItems() {
			throw new NotSupportedException("Optional content groups cannot be removed.");
		}

		protected override void RemoveItem(int index) {
			throw new NotSupportedException("Optional content groups cannot be removed.");
		}

	}

}
