using System;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Spatial
{
	/// <summary>
	/// Establish both a device (page) coordinate system and a relationship between that coordinate system and a geographic coordinate system.
	/// </summary>
	public class PdfViewport
	{
		#region Ctors...

		/// <summary>
		/// Initializes a new PDF viewport instance.
		/// </summary>
		public PdfViewport()
		{
			handler = new PdfCosDictionaryContainer();
			handler[PdfNames.Type] = PdfNames.Viewport;
			// Starts with a zero rectangle so the BBox entry is always present on a new viewport.
			Bounds = new PdfStandardRectangle(0, 0, 0, 0);
		}

		#endregion

		#region Internal properties...

		private PdfCosDictionary handler;

		/// <summary>
		/// Returns current code handler.
		/// </summary>
		internal PdfCosDictionary SearchBuilder
		{
			get
			{
				return handler;
			}
		}

		#endregion

		#region Internal ctors...

		internal PdfViewport(PdfCosDictionary handler)
		{
			this.handler = handler;

			PdfCosArray bbox = handler[PdfNames.BBox] as PdfCosArray;

			if (bbox != null)
			{
				// The rectangle is bound to the stored array itself, so edits to Bounds change the
				// dictionary directly.
				this.bounds = new PdfStandardRectangle();
				this.bounds.CosArray = bbox;
			}

			PdfCosDictionary measure = handler[PdfNames.Measure] as PdfCosDictionary;

			if (measure != null)
			{
				// The measure type is chosen from the stored dictionary, so the result may be any
				// PdfMeasure subclass.
				viewportMeasure = PdfMeasure.SelectReference(measure);
			}

			PdfCosDictionary ptData = handler[PdfNames.PtData] as PdfCosDictionary;

			if (ptData != null)
			{
				this.pointData = new PdfPointData(ptData);
			}
		}

		#endregion

		#region Public properties...

		PdfStandardRectangle bounds;

		/// <summary>
		/// Gets or sets the bounds.
		/// </summary>
		public PdfStandardRectangle Bounds
		{
			get
			{
				return bounds;
			}
			set
			{
                if (value == null)
                {
                    throw new ArgumentNullException("Bounds");
                }
				bounds = value;
				// The rectangle's own array is stored, so the dictionary and the Bounds object
				// share the same data afterwards.
				handler[PdfNames.BBox] = value.CosArray;
			}
		}

		/// <summary>
		/// Gets or sets the name of this viewport.
		/// </summary>
		public string Name
		{
			get
			{
				return handler.ExtractRegistry("/Name", null);
			}
			set
			{
				if (value != null)
				{
					handler[PdfNames.Name] = new PdfCosString(value);
				}
				else
				{
					// Assigning null removes the name entry.
					handler[PdfNames.Name] = null;
				}
			}
		}

		PdfMeasure viewportMeasure;
        /// <summary>
        /// Gets or sets document measure settings.
        /// </summary>
		public PdfMeasure Measure
		{
			get
			{
                return viewportMeasure;
			}
			set
			{
                viewportMeasure = value;

                if (viewportMeasure != null)
                {
                    // Stores the measure's own dictionary, so later changes to the measure show up
                    // in this viewport.
                    handler[PdfNames.Measure] = viewportMeasure.IncreaseDrive;
                }
                else
                {
                    handler[PdfNames.Measure] = null;
                }
			}
		}

		PdfPointData pointData;

        /// <summary>
        /// Gets or sets the additional dimensions to be used as x, y, z, m coordinates.
        /// </summary>
		public PdfPointData PointData
		{
			get
			{
                return pointData;
			}
			set
			{
                pointData = value;

                if (pointData != null)
                {
                    handler[PdfNames.PtData] = pointData.CheckActivator;
                }
                else
                {
                    handler[PdfNames.PtData] = null;
                }
			}
		}

		#endregion
	}
}
