/*
 * Holds one category, action, label and value event with its creation time; a negative value or
 * empty label is left out when sent.
 */
using System;


namespace merged {
	public sealed class MenuTable {
		public DateTime variableHandle;
		public string eki;
		public string uriList;
		public string versionInstance;
		public int ekj;


		public MenuTable(string category, string action, string label, int value) {
			variableHandle = DateTime.Now;
			eki = category;
			uriList = action;
			versionInstance = label;
			ekj = value;
		}

	}
}
