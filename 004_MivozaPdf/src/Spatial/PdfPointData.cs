/*
 * Wraps a point-data dictionary that names the meaning of each coordinate and holds extra
 * per-point values. Names entries are converted to and from PdfPointDataType values, and XPTS is
 * read and written as an array of number arrays. The public constructor creates a new dictionary,
 * while the internal one wraps a dictionary read from a viewport. CheckActivator hands the
 * dictionary to the viewport that stores it.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Spatial
{
	/// <summary>
	/// Provides additional type information for naming and reading the points of a geospatial feature.
	/// </summary>
	public class PdfPointData
	{
		#region Ctors...

		/// <summary>
		/// Initializes a new point data instance.
		/// </summary>
		public PdfPointData()
		{
			handler = new PdfCosDictionaryContainer();
			handler[PdfNames.Type] = PdfNames.PtData;
			handler[PdfNames.Subtype] = PdfNames.Cloud;
		}

		#endregion

		#region Internal properties...

		/// <summary>
		/// Every property reads and writes this dictionary directly, and nothing is cached.
		/// </summary>
		private PdfCosDictionary handler;

		/// <summary>
		/// Returns current code handler.
		/// </summary>
		internal PdfCosDictionary CheckActivator
		{
			get
			{
				return handler;
			}
		}

		#endregion

		#region Internal ctors...

		internal PdfPointData(PdfCosDictionary handler)
		{
			this.handler = handler;
		}

		#endregion

		#region Public properties...

		/// <summary>
		/// Gets or sets the point types.
		/// </summary>
		public PdfPointDataType[] PointTypes
		{
			get
			{
				PdfPointDataType[] names = null;

				//try to find names
				PdfCosArray arrNames = handler[PdfNames.Names] as PdfCosArray;

				// A missing or non-array Names entry makes the getter return null, not an empty
				// array.
				if (arrNames != null)
				{
					names = new PdfPointDataType[arrNames.Length];

					for (int i = 0; i < names.Length; ++i)
					{
						string name = arrNames.GetElementAsString(i);

						// The comparisons expect the name text with its leading slash. For
						// example, Names [/LAT /ALT] gives {Latitude, Altitude}. Any other name
						// leaves that slot at the enum's default value.
						if (name == "/LAT")
						{
							names[i] = PdfPointDataType.Latitude;
						}
						else if (name == "/LON")
						{
							names[i] = PdfPointDataType.Longitude;
						}
						else if (name == "/ALT")
						{
							names[i] = PdfPointDataType.Altitude;
						}
					}
				}

				return names;
			}
			set
			{
                if (value == null)
                {
                    throw new ArgumentNullException("PointTypes");
                }
				PdfCosArray arrNames = new PdfCosArray();

				// Values other than the three known types are skipped, so the written array can be
				// shorter than the input.
				for (int i = 0; i < value.Length; ++i)
				{
					if (value[i] == PdfPointDataType.Latitude)
					{
						arrNames.Add(PdfNames.LAT);
					}
					else if (value[i] == PdfPointDataType.Longitude)
					{
						arrNames.Add(PdfNames.LON);
					}
					else if (value[i] == PdfPointDataType.Altitude)
					{
						arrNames.Add(PdfNames.ALT);
					}
				}

				handler[PdfNames.Names] = arrNames;
			}
		}

		/// <summary>
		/// Returns points for additional dimensions.  
		/// </summary>
		public double[][] ExtendedPoints
		{
			get
			{
				double[][] points = null;

				PdfCosArray pointsArray = handler[PdfNames.XPTS] as PdfCosArray;

				if (pointsArray != null)
				{
					points = new double[pointsArray.Length][];

					for (int i = 0; i < pointsArray.Length; ++i)
					{
						PdfCosArray p = pointsArray[i] as PdfCosArray;

						// A non-array entry leaves a null slot, so callers must check each inner
						// array.
						if (p != null)
						{
							points[i] = p.ExtractXmlFile();
						}
					}
				}

				return points;
			}
			set
			{
                if (value == null)
                {
                    throw new ArgumentNullException("ExtendedPoints");
                }
				PdfCosArray points = new PdfCosArray();

				handler[PdfNames.XPTS] = points;

				for (int i = 0; i < value.Length; ++i)
				{
					double[] p = value[i];

					// Null inner arrays are skipped. For example, input {[1,2], null, [3]} writes
					// XPTS with two entries, so read-back indices shift.
					if (p != null)
					{
						points.Add(new PdfCosArray(p));
					}
				}
			}
		}

		#endregion
	}
}
