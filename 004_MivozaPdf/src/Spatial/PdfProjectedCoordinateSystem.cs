using System;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Spatial
{
	/// <summary>
	/// Provides a projection from a spherical map, performing the necessary transformation of points on the sphere.
	/// </summary>
	public class PdfProjectedCoordinateSystem : PdfCoordinateSystem
	{
		#region Ctors...

		/// <summary>
		/// Initializes a new Projected Coordinate System (PROJCS) instance.
		/// </summary>
		public PdfProjectedCoordinateSystem()
		{
			// The base class supplies the dictionary; only the Type entry is set here.
			cosCoodinateSystem[PdfNames.Type] = PdfNames.PROJCS;
		}

		#endregion

		#region Internal ctors...

		internal PdfProjectedCoordinateSystem(PdfCosDictionary handler)
		{
			// Wraps an existing dictionary as is, without setting or checking its Type.
			cosCoodinateSystem = handler;
		}

		#endregion
	}
}
