namespace Mivoza.Pdf.NetStandard {
	/// <summary>
	/// This extends PathDictionary. It produces a PartitionList from two ints and builds
	/// ControlEditor results from three ints plus an existing PartitionList and ControlEditor.
	/// </summary>
	interface DiskConverter : PathDictionary {
		int CleanTreeNode {
			get;
		}
		int QuotePciture {
			get;
		}
		PartitionList CloneToolbar(int handler, int syncObjectLength);
		/// <summary>
		/// AddFile and NavigateWindow have identical signatures. A caller that swaps one for the
		/// other still compiles, so the choice between them is not checked by the compiler.
		/// </summary>
		ControlEditor AddFile(int handler, int syncObjectLength, int firstName, PartitionList uriCollection, ControlEditor containerAvailable);
		ControlEditor NavigateWindow(int handler, int syncObjectLength, int firstName, PartitionList uriCollection, ControlEditor containerAvailable);
	}
}
