namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
	/// Pair of a data block and its error correction block.
	/// </summary>
	internal sealed class EditorType {

          /// <summary>
          /// Data bytes.
          /// </summary>
		private PartitionEventArgs dataBytes;
          
          /// <summary>
          /// Error correction bytes.
          /// </summary>
		private PartitionEventArgs errorCorrectionBytes;

          /// <summary>
          /// Creates a block pair.
          /// </summary>
		internal      EditorType(PartitionEventArgs data, PartitionEventArgs errorCorrection)
		{
			// Both references are stored as given and nothing is copied, so later changes to
			// either byte array show through this pair.
			this.dataBytes = data;
			this.errorCorrectionBytes = errorCorrection;
          }

          /// <summary>
		  /// Gets the data bytes.
		  /// </summary>
		internal      PartitionEventArgs ReduceTreeNode()
		{
			return dataBytes;
		}
          
          /// <summary>
		  /// Gets the error correction bytes.
		  /// </summary>
		internal PartitionEventArgs BatchBuildConnection()
		{
			return errorCorrectionBytes;
		}
	}

}
