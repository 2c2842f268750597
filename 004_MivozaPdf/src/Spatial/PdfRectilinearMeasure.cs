using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Spatial
{
	/// <summary>
	/// Describes the mapping between the units used in the parent dictionary that contains this Measure and a real-world unit system.
	/// </summary>
	public class PdfRectilinearMeasure : PdfMeasure
	{
		#region Ctors...

		/// <summary>
		/// Initializes a new rectilinear measure instance.
		/// </summary>
		public PdfRectilinearMeasure() 
		{
			// Only the Subtype is set; the scale ratio and the X, distance and area formats are
			// left for the caller to assign.
			cosMeasure[PdfNames.Subtype] = PdfNames.RL;
		}

		#endregion

		#region Internal ctors...

		internal PdfRectilinearMeasure(PdfCosDictionary handler)
		{
			// The cached format collections stay null here, so X, Y, Distance, Area, Angle and
			// Slope read null even if the wrapped dictionary holds those entries.
			cosMeasure = handler;
		}

		#endregion

		#region Public properties...

		/// <summary>
		/// Gets or sets the scale ratio of a viewport.
		/// </summary>
		public string ScaleRatio
		{
			get
			{
				// Returns null when no R entry is stored.
				return cosMeasure.ExtractRegistry("/R", null);
			}
			set
			{
                if (value == null)
                {
                    throw new ArgumentNullException("ScaleRatio");
                }
				cosMeasure[PdfNames.R] = new PdfCosString(value);
			}
		}

	    /// <summary>
	    /// The getter returns this cached field, not the dictionary entry, so only values set
	    /// through this property are seen.
	    /// </summary>
	    private PdfNumberFormatCollection x;
        /// <summary>
        /// Gets or sets the numeric format for the X axis units.
        /// </summary>
		public PdfNumberFormatCollection X
		{
			get
			{
                return x;
			}
			set
			{
                if (value == null)
                {
                    throw new ArgumentNullException("X");
                }
                x = value;
                cosMeasure[PdfNames.X] = x.CheckActivator;
			}
		}

	    private PdfNumberFormatCollection y;
        /// <summary>
        /// Gets or sets the numeric format for the Y axis units.
        /// </summary>
		public PdfNumberFormatCollection Y
		{
			get
			{
                return y;
			}
			set
			{
                // Unlike X, Distance and Area, Y accepts null and then removes the entry from the
                // dictionary.
                y = value;

                if (y != null)
                {
                    cosMeasure[PdfNames.Y] = y.CheckActivator;
                }
                else
                {
                    cosMeasure[PdfNames.Y] = null;
                }
			}
		}

	    private PdfNumberFormatCollection distance;
        /// <summary>
        /// Gets or sets the numeric format for the distances along the X and Y axis.
        /// </summary>
		public PdfNumberFormatCollection Distance
		{
			get
			{
                return distance;
			}
			set
			{
                if (value == null)
                {
                    throw new ArgumentNullException("Distance");
                }
                distance = value;
                cosMeasure[PdfNames.D] = distance.CheckActivator;
			}
		}

	    private PdfNumberFormatCollection area;

        /// <summary>
        /// Gets or sets the numeric format for area units (the product of two distance really).
        /// </summary>
		public PdfNumberFormatCollection Area
		{
			get
			{
                return area;
			}
			set
			{
                if (value == null)
                {
                    throw new ArgumentNullException("Area");
                }
                area = value;
                cosMeasure[PdfNames.A] = area.CheckActivator;
			}
		}

	    private PdfNumberFormatCollection angle;
        /// <summary>
        /// Gets or sets the numeric format for the angular units.
        /// </summary>
		public PdfNumberFormatCollection Angle
		{
			get
			{
                return angle;
			}
			set
			{
				// Null is allowed and clears the T entry.
				angle = value;

                if (angle != null)
                {
                    cosMeasure[PdfNames.T] = angle.CheckActivator;
                }
                else
                {
                    cosMeasure[PdfNames.T] = null;
                }
			}
		}

	    private PdfNumberFormatCollection slope;
        /// <summary>
        /// Gets or sets the numeric format for the slope units.
        /// </summary>
		public PdfNumberFormatCollection Slope
		{
			get
			{
				return slope;
			}
			set
			{
                // Null is allowed and clears the S entry.
                slope = value;

                if (slope != null)
                {
                    cosMeasure[PdfNames.S] = slope.CheckActivator;
                }
                else
                {
                    cosMeasure[PdfNames.S] = null;
                }
			}
		}

        /// <summary>
        /// Gets the origin of the coordinate system, expressed in PDF default user space units.
        /// </summary>
		public PdfPoint Origin
		{
			get
			{
				PdfCosArray origin = cosMeasure[PdfNames.O] as PdfCosArray;
				PdfPoint point = null;

				if (origin != null)
				{
					double[] values = origin.ExtractXmlFile();

					// Any array that does not hold exactly two numbers yields null instead of a
					// point.
					if (values.Length == 2)
					{
						point = new PdfPoint(values[0], values[1]);
					}
				}

				return point;
			}
		}

		/// <summary>
		/// Gets or sets the position where these coordinates should be shown, in PDF default user space coordinates, with <b>Origin</b>	
		/// as its origin.
		/// </summary>
		public double CXY
		{
			get
			{
				// Reads 0 when no CXY entry is stored.
				return cosMeasure.OpenMemory("/CXY", 0);
			}
			set
			{
				cosMeasure[PdfNames.CXY] = new PdfCosNumber(value);
			}
		}

		#endregion
	}
}
