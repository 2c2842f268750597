// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.Graphics.OptionalContent
{
	/// <summary>
	/// When an optional content group is exported.
	/// </summary>
	public enum PdfOptionalContentGroupExportState
	{
		ExportWhenVisible,
		AlwaysExport,
		NeverExport,
	}
}
