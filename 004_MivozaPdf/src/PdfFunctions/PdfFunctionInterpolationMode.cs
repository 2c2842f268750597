namespace Mivoza.Pdf.PdfFunctions
{
	/// <summary>
	/// The function's interpolation mode.
	/// </summary>
	public enum PdfFunctionInterpolationMode
	{
		/// <summary>
		/// Uses linear interpolation.
		/// </summary>
		Linear = 1,
		/// <summary>
		/// Uses cubic spline interpolation.
		/// </summary>
		CubicSpline = 3
	}
}
