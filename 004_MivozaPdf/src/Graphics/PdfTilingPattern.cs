using System;
using System.ComponentModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Represents common base class for a tiling patterns (Type 1).
	/// </summary>
	public abstract class PdfTilingPattern : PdfPattern
	{
		#region Members

		/// <summary>
		/// Holds pattern xObject.
		/// </summary>
		protected PdfFormXObject patternContainer;

		#endregion

        #region Construction

		/// <summary>
		/// Initializes a new instance of PdfTilingPattern class.
		/// </summary>
		public PdfTilingPattern(double width, double height)
		{
			// The cell size also sets the default tiling steps, so cells are laid out edge to edge
			// until XStep or YStep is changed.
			this.patternContainer = new PdfFormXObject(width, height);
			this.patternContainer.ContentStreamContainer[PdfNames.Type] = PdfNames.Pattern;
			// A pattern dictionary takes Type Pattern and carries no form Subtype, so the Subtype
			// set up for the form object is cleared.
			this.patternContainer.ContentStreamContainer[PdfNames.Subtype] = null;
			this.patternContainer.ContentStreamContainer[PdfNames.PatternType] = new PdfCosNumber((int)PdfPatternType.Tiling);
			// Tiling type 1 is written as a fixed value here.
			this.patternContainer.ContentStreamContainer[PdfNames.TilingType] = new PdfCosNumber(1);
			this.patternContainer.ContentStreamContainer[PdfNames.XStep] = new PdfCosNumber(width);
			this.patternContainer.ContentStreamContainer[PdfNames.YStep] = new PdfCosNumber(height);
		}
		#endregion

		/// <summary>
		/// Gets or sets pattern form xObject.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfFormXObject PatternContainer
		{
			get
			{
				return this.patternContainer;
			}
			set
			{
				// Replacing the container drops the dictionary entries written by the constructor;
				// the replacement must carry its own.
				this.patternContainer = value;
			}
		}

		/// <summary>
		/// Gets PDF dictionary for this pattern.
		/// </summary>
		internal override PdfCosDictionaryContainer PatternDictionary
		{
			get
			{
				return this.patternContainer.ContentStreamContainer;
			}
		}

		/// <summary>
		/// Gets PdfGraphics associated with this pattern.
		/// </summary>
		public PdfGraphics Graphics
		{
			get
			{
				return this.patternContainer.Graphics;
			}
		}

		/// <summary>
		/// Gets width of this pattern.
		/// </summary>
		public double Width
		{
			get
			{
				return this.patternContainer.Width;
			}
		}

		/// <summary>
		/// Gets height of this pattern.
		/// </summary>
		public double Height
		{
			get
			{
				return this.patternContainer.Height;
			}
		}

		/// <summary>
		/// Gets or sets the amount to increment the pattern cell's horizontal spacing between instances of the pattern cell.
		/// </summary>
		public double XStep
		{
			get
			{
				// A missing XStep reads as 0.
				return this.patternContainer.ContentStreamContainer.OpenMemory("/XStep", 0);
			}
			set
			{
				this.patternContainer.ContentStreamContainer[PdfNames.XStep] = new PdfCosNumber(value);
			}
		}

		/// <summary>
		/// Gets or sets the amount to increment the pattern cell's vertical spacing between instances of the pattern cell.
		/// </summary>
		public double YStep
		{
			get
			{
				return this.patternContainer.ContentStreamContainer.OpenMemory("/YStep", 0);
			}
			set
			{
				this.patternContainer.ContentStreamContainer[PdfNames.YStep] = new PdfCosNumber(value);
			}
		}

		/// <summary>
		/// Gets or sets pattern matrix. 
		/// </summary>
		public PdfMatrix Matrix
		{
			get
			{
				PdfMatrix result = null;

				PdfCosArray matrix = this.patternContainer.ContentStreamContainer[PdfNames.Matrix] as PdfCosArray;

				if (matrix != null)
				{
					// A new matrix object is returned on each read; changes count only after it is
					// set back.
					result = new PdfMatrix(matrix.ExtractXmlFile());
				}

				return result;
			}
			set
			{
				PdfCosArray matrix = null;

				if (value != null)
				{
					matrix = new PdfCosArray(new double[] {value.M11, value.M12, value.M21, value.M22, value.TX, value.TY});
				}
				this.patternContainer.ContentStreamContainer[PdfNames.Matrix] = matrix;
			}
		}
	}
}
