using System;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;


namespace Mivoza.Pdf.Graphics
{
	/// <summary> 
	/// Represents a PDF shading pattern (shading pattern type 2) that uses PdfShading object.
	/// </summary>
	public class PdfShadingPattern : PdfPattern
	{
		#region Private section

		/// <summary>
		///  This member holds PDF pattern dictionary for this pattern.
		/// </summary>
		PdfCosDictionaryContainer _cosPattern;

		/// <summary>
		/// This variable holds shading object.
		/// </summary>
		PdfShading _shading;

		#endregion
		#region Construction

		/// <summary>
		/// Creates a new instance of PdfShadingPattern class.
		/// </summary>
		public PdfShadingPattern() : base()
		{
			// The dictionary is built here so that the Shading and Matrix setters always have a
			// target.
			this._cosPattern = new PdfCosDictionaryContainer();

			this._cosPattern[PdfNames.Type] = PdfNames.Pattern;
	 		this._cosPattern[PdfNames.PatternType] = new PdfCosNumber(2);
	 	}

		/// <summary>
		/// Creates a new instance of PdfShadingPattern class.
		/// </summary>
		/// <param name="shading">Shading object to use with this pattern.</param>
		public PdfShadingPattern(PdfShading shading) : this()
		{
			this.Shading = shading;
		}
		#endregion

		/// <summary>
		/// Gets PDF dictionary for this pattern.
		/// </summary>
		internal override PdfCosDictionaryContainer PatternDictionary
		{
			get
			{
				return this._cosPattern;
			}
		}


		/// <summary>
		///  Gets or sets shading for this shading pattern.
		/// </summary>
		public PdfShading Shading
		{
			get
			{
				return this._shading;
			}
			set
			{
				this._shading = value;
				// Setting null writes null under Shading, keeping the dictionary in step with the
				// property.
				if (this._shading != null)
				{
				this._cosPattern[PdfNames.Shading] = this._shading.PdfShadingDictionary;
				}
				else
				{
					this._cosPattern[PdfNames.Shading] = null;
				}
			}
		}

		/// <summary>
		/// Gets or sets matrix for transforming the pattern coordinate system.
		/// </summary>
		public PdfMatrix Matrix
		{
			get
			{
				PdfMatrix result = null;
				PdfCosArray matrix = this._cosPattern[PdfNames.Matrix] as PdfCosArray;
				if (matrix != null)
				{
					// A new PdfMatrix is built on every read, so changing it does not update the
					// pattern until it is assigned back.
					result = new PdfMatrix(matrix.ExtractXmlFile());
				}

				return result;
			}
			set
			{
				PdfCosArray matrix = null;

				if (value != null)
				{
					// Stored in PDF order a b c d e f.
					matrix = new PdfCosArray(new double[] {value.M11, value.M12, value.M21, value.M22, value.TX, value.TY});
				}
				this._cosPattern[PdfNames.Matrix] = matrix;
			}
		}
	}
}
