namespace merged
{
	/// <summary>
	/// The view that a BitmapQueue drives (the browser-history preview, norbera.AppKit.DirectoryEventArgs):
	/// it is handed the history model once, and told whether there is anything to export.
	/// </summary>
	public interface VectorService
	{
		void QuoteVector(ProcessEditor editor);

		void PublishEmulator(bool enabled);
	}
}
