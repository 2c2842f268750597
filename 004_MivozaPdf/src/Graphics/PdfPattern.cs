using System;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;


namespace Mivoza.Pdf.Graphics
{
	/// <summary> 
	/// Represents a base class for PDF patterns (Type 1 and Type 2).
	/// </summary>
	public abstract class PdfPattern
	{
		#region Construction
		/// <summary>
		/// Creates a new instance of PdfPattern class.
		/// </summary>
		protected PdfPattern()
		{
		}
		#endregion

		/// <summary>
		/// Gets PDF dictionary for this pattern.
		/// </summary>
		internal virtual PdfCosDictionaryContainer PatternDictionary
		{
			// The base returns null; only subclasses supply a dictionary.
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Constructs a new instance of a PdfPattern object from existing PdfCosDictionary.
		/// </summary>
	 	/// <param name="colorSpaceObject">The pattern dictionary.</param>
		/// <returns>The pattern, or null when the pattern type is not supported.</returns>
		internal static PdfPattern CreatePattern(PdfCosDictionary colorSpaceObject)
		{
			PdfPattern pattern = null;

	  		// A missing PatternType reads as 0, which matches no case, so null is returned.
	  		int type = colorSpaceObject.AttachControl(PdfNames.PatternType, 0);
   			
			switch (type)
			{
				case 1: // Tiling pattern
				{
					// If the dictionary is not a stream, the form object gets a null stream.
					PdfFormXObject xObject = new PdfFormXObject(colorSpaceObject as PdfCosStream);

					// A paint type that is neither colored nor uncolored leaves the pattern null.
					int paintType = colorSpaceObject.AttachControl(PdfNames.PaintType, 0);

		    		switch ((PdfColoredTypeTilingPattern)paintType)
		    		{
			    		case PdfColoredTypeTilingPattern.Colored:
				    	{
							// The 1 by 1 size is a placeholder; the loaded form object replaces
							// the container built for it.
							pattern = new PdfColoredTilingPattern(1, 1);
							(pattern as PdfColoredTilingPattern).PatternContainer = xObject;
		    			} break;

		    			case PdfColoredTypeTilingPattern.Uncolored:
		    			{
			    			pattern = new PdfUncoloredTilingPattern(1, 1);
			    			(pattern as PdfUncoloredTilingPattern).PatternContainer = xObject;
		    			} break;
		    		}
  				} break;

  				case 2: // Shading pattern
  				{
		 			PdfCosDictionary shadingDictionary = colorSpaceObject[PdfNames.Shading] as PdfCosDictionary;
					// A shading pattern without a Shading dictionary yields null.
					if (shadingDictionary != null)
					{
						pattern = new PdfShadingPattern(PdfShading.CreateFromCosDictionary(shadingDictionary));
					}
		 		} break;
		 	}
	 		return pattern;
		}
	}
}
