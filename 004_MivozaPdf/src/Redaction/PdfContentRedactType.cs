using System;
using System.Runtime.CompilerServices;

namespace Mivoza.Pdf.Redaction
{
	/// <summary>
	/// Flags: Text | Image (3) selects both content kinds; 0 selects neither.
	/// </summary>
	[Flags]
	public enum PdfContentRedactType
	{
		/// <summary>
		/// Text
		/// </summary>
		Text = 1,

		/// <summary>
		/// Images
		/// </summary>
		Image = 2
	}
}
