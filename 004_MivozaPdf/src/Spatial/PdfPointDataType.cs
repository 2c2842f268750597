using System;

namespace Mivoza.Pdf.Spatial
{
	/// <summary>
	/// Type of point data.
	/// </summary>
	public enum PdfPointDataType
	{
		/// <summary>
		/// Latitude type.
		/// </summary>
		/// <remarks>
		/// Range: ±90.
		/// </remarks>
		Latitude,
		/// <summary>
		/// Longitude type.
		/// </summary>
		/// <remarks>
		/// Range: ±180.
		/// </remarks>
		Longitude,
		/// <summary>
		/// Altitude type.
		/// </summary>
		Altitude
	}
}
