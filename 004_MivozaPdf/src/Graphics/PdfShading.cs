/*
 * Loads a PDF shading dictionary, or builds a new one with an RGB colour space, and keeps its
 * colour space in step with the /ColorSpace entry. CreateFromCosDictionary reads the shading type
 * and picks the matching subclass for types 1 to 3. For any other type it falls back to this base
 * class. SplitMenu converts to gray in three steps: it checks that the function tree holds only
 * exponential or stitching functions, rewrites each exponential function's C0 and C1 as gray
 * levels, and only then installs a gray colour space.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
    /// <summary>
    /// Represents the PDF shading.
    /// </summary>
	public class PdfShading 
	{
        /// <summary>
        /// The COS dictionary that backs this shading; the properties read from it and write to it
        /// directly.
        /// </summary>
        PdfCosDictionary _shadingDictionary;

        internal PdfShading()
        {
            _shadingDictionary = new PdfCosDictionaryContainer();
            // Set through the property so the new dictionary also receives a /ColorSpace entry.
            ColorSpace = new PdfRgbColorSpace();
        }

        internal PdfShading(PdfCosDictionary shadingDictionary)
        {
            _shadingDictionary = shadingDictionary;

            PdfCosObject cosColorSpace = shadingDictionary[PdfNames.ColorSpace];
            if (cosColorSpace != null)
            {
                // Assigned to the field rather than through the setter, so the loaded dictionary
                // is not rewritten. Without a /ColorSpace entry the colour space stays null, which
                // SplitMenu checks for.
                _colorSpace = PdfColorSpace.CreateFromCosColorSpace(cosColorSpace);
            }
        }

        internal PdfCosDictionary PdfShadingDictionary
        {
            get
            {
                return _shadingDictionary;
            }
        }

        PdfColorSpace _colorSpace;

        /// <summary>
        /// Gets or sets color space of shading.
        /// </summary>
        public PdfColorSpace ColorSpace
        {
            get
            {
                return _colorSpace;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("ColorSpace", "ColorSpace cannot be null.");
                }

                _colorSpace = value;
                // Keeps the cached colour space and the dictionary entry in step.
                _shadingDictionary["/ColorSpace"] = _colorSpace.QuoteNode;
            }
        }

        /// <summary>
        /// Gets or sets flag whether antialiasing is enabled.
        /// </summary>
        public bool AntiAlias
        {
            get
            {
                return _shadingDictionary.ConnectDevice("/AntiAlias", false);
            }
            set
            {
                _shadingDictionary[PdfNames.AntiAlias] = new PdfCosBoolean(value);
            }
        }

        internal static PdfShading CreateFromCosDictionary(PdfCosDictionary shadingDictionary)
        {
            PdfShading shading = null;

            // A dictionary without a shading type yields 0 and takes the default branch.
            int shadingType = (int)shadingDictionary.GetKeyValueAsNumber(PdfNames.ShadingType, 0);

            switch (shadingType)
            {
                //Function based shadings are supported.
                case 1:
                    shading = new PdfFunctionShading(shadingDictionary);
                    break;
                //Axial shadings are supported.
                case 2:
                    shading = new PdfAxialShading(shadingDictionary);
                    break;
                //Radial shadings are supported.
                case 3:
                    shading = new PdfRadialShading(shadingDictionary);
                    break;
                //Other shadings are not supported.
                default:
                    shading = new PdfShading(shadingDictionary);
                    break;
            }
            return shading;
        }

        internal virtual void PrepareShading()
        {
            
        }

        /// <summary>
        /// Converts the shading to DeviceGray: the end colours of its exponential functions (also
        /// inside stitching functions) become gray levels, weighted 0.21/0.72/0.07 from their RGB
        /// values. A shading whose functions are of another type is left as it is.
        /// </summary>
        internal void SplitMenu()
        {
            PdfCosDictionary function = _shadingDictionary["/Function"] as PdfCosDictionary;
            if (_colorSpace == null || function == null || !CanConvertToGray(function))
            {
                return;
            }
            // The conversion must run before ColorSpace is replaced, because ToGray reads the
            // component count and RGB conversion of the old colour space.
            ConvertToGray(function);
            ColorSpace = new PdfGrayColorSpace();
        }

        private static bool CanConvertToGray(PdfCosDictionary function)
        {
            // A type 3 function passes only if its Functions array exists and every element is a
            // dictionary that passes in turn, checked recursively. Type 2 passes, and every other
            // value fails.
            int type = function.AttachControl(PdfNames.FunctionType, -1);
            if (type == 3)
            {
                PdfCosArray functions = function[PdfNames.Functions] as PdfCosArray;
                if (functions == null)
                    return false;
                for (int i = 0; i < functions.Length; i++)
                    if (!(functions[i] is PdfCosDictionary part) || !CanConvertToGray(part))
                        return false;
                return true;
            }
            return type == 2;
        }

        private void ConvertToGray(PdfCosDictionary function)
        {
            // There are no null checks here because CanConvertToGray has already validated this
            // same tree.
            if (function.AttachControl(PdfNames.FunctionType, -1) == 3)
            {
                PdfCosArray functions = function[PdfNames.Functions] as PdfCosArray;
                for (int i = 0; i < functions.Length; i++)
                    ConvertToGray(functions[i] as PdfCosDictionary);
                return;
            }
            // C0 and C1 default to black and white in the old colour space's sense.
            function[PdfNames.C0] = new PdfCosArray(ToGray(function[PdfNames.C0] as PdfCosArray, 0));
            function[PdfNames.C1] = new PdfCosArray(ToGray(function[PdfNames.C1] as PdfCosArray, 1));
        }

        private double ToGray(PdfCosArray color, double defaultValue)
        {
            // Exactly as many components are read as the old colour space has; extra array entries
            // are ignored, and missing or non-number entries take the default.
            int n = _colorSpace.ColorComponentCount;
            double[] components = new double[n];
            for (int i = 0; i < n; i++)
            {
                PdfCosNumber number = color != null && i < color.Length ? color[i] as PdfCosNumber : null;
                components[i] = number != null ? number.Value : defaultValue;
            }
            byte[] rgb = new byte[3];
            _colorSpace.ConvertToRgb(components, 0, rgb, 0);
            // The weights sum to 1, so the result lies between 0 and 1. For example, RGB
            // (255,128,0) gives (53.55+92.16+0)/255 ≈ 0.571.
            return (0.21 * rgb[0] + 0.72 * rgb[1] + 0.07 * rgb[2]) / 255.0;
        }
	}
}
