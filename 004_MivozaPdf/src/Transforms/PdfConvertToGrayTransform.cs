/*
 * Converts page content to grayscale as a PdfPageTransform: every operator handed to
 * TransformOperator goes to the output list once, either unchanged or replaced by a gray
 * equivalent. Two stacks follow q/Q nesting and hold the stroke and fill color spaces last chosen
 * by CS/cs. That lets later SC/sc/SCN/scn values be converted from their real space, and resolved
 * color-space names are cached per Context. A color becomes one gray level by weighting red, green
 * and blue 0.21, 0.72 and 0.07, with CMYK turned into RGB first. Inline images and images drawn
 * with Do are rebuilt as 8-bit DeviceGray, or Indexed images get a gray palette, and shadings in a
 * non-gray space are passed to SplitMenu.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Imaging;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Transforms
{
    /// <summary>
    /// Keeps state across calls, so one instance must see operators in content-stream order;
    /// nothing in this class clears the stacks or the cache, so that state carries over from one
    /// call to the next.
    /// </summary>
    public class PdfConvertToGrayTransform : PdfPageTransform
    {
        /// <summary>
        /// The last element is the current stroke color space; q pushes, Q pops, and the list never
        /// drops below its one initial entry.
        /// </summary>
        List<PdfColorSpace> _InternalStrokeColorSpaceStack;
        List<PdfColorSpace> _InternalFillColorSpaceStack;
        /// <summary>
        /// Shared scratch output for SelectMenuItem, overwritten by every color conversion in both
        /// operator handling and image rebuilding, so its values are only read right after the call
        /// that filled them.
        /// </summary>
        double[] _ColorComponents;

        /// <summary>
        /// Resolved color spaces keyed first by Context and then by resource name, so the same name
        /// used under different resource dictionaries resolves separately.
        /// </summary>
        Dictionary<PdfContentStreamContainer, Dictionary<PdfCosName, PdfColorSpace>> _DefaultColorSpaces;


        public PdfConvertToGrayTransform()
            : base()
        {
            // Both stacks start with a gray space as the current color space before any CS/cs is
            // seen, so SC/sc before them are read as a single gray component.
            _InternalStrokeColorSpaceStack = new List<PdfColorSpace>();
            _InternalStrokeColorSpaceStack.Add(new PdfGrayColorSpace());

            _InternalFillColorSpaceStack = new List<PdfColorSpace>();
            _InternalFillColorSpaceStack.Add(new PdfGrayColorSpace());

            _DefaultColorSpaces = new Dictionary<PdfContentStreamContainer, Dictionary<PdfCosName, PdfColorSpace>>();


            _ColorComponents = new double[8];



        }



        /// <summary>
        /// Branches on the operator type, may replace input with a rewritten operator, and always
        /// appends exactly one operator to output at the end; types not matched below pass through
        /// unchanged.
        /// </summary>
        protected override void TransformOperator(Graphics.Operators.PdfContentStreamOperator input, List<Graphics.Operators.PdfContentStreamOperator> output)
        {
            if (input.Type == PdfContentStreamOperatorType.SaveGraphicsState)
            {
                // q pushes the current top again, so the new level starts with the same
                // color-space object and a later CS/cs only replaces that slot, leaving the saved
                // level intact for Q.
                _InternalStrokeColorSpaceStack.Add(_InternalStrokeColorSpaceStack[_InternalStrokeColorSpaceStack.Count - 1]);
                _InternalFillColorSpaceStack.Add(_InternalFillColorSpaceStack[_InternalFillColorSpaceStack.Count - 1]); ;
            }
            else if (input.Type == PdfContentStreamOperatorType.RestoreGraphicsState)
            {
                // Q pops only while more than one entry remains, so an extra Q cannot empty a
                // stack and make the later Count - 1 index fail.
                if (_InternalStrokeColorSpaceStack.Count > 1)
                {
                    _InternalStrokeColorSpaceStack.RemoveAt(_InternalStrokeColorSpaceStack.Count - 1);
                }
                if (_InternalFillColorSpaceStack.Count > 1)
                {
                    _InternalFillColorSpaceStack.RemoveAt(_InternalFillColorSpaceStack.Count - 1);
                }
            }
            else if (input.Type == PdfContentStreamOperatorType.SetStrokeColorSpace || input.Type == PdfContentStreamOperatorType.SetFillColorSpace)
            {
                // Stays null when the name cannot be resolved; then the stacks are left alone and
                // the original operator is emitted unchanged.
                PdfColorSpace floatValue = null;
                PdfCosName uriValue = null;

                if (input is PdfSetStrokeColorSpaceOperator)
                {
                    uriValue = (input as PdfSetStrokeColorSpaceOperator).ColorSpaceID;
                }
                else
                {
                    uriValue = (input as PdfSetFillColorSpaceOperator).ColorSpaceID;
                }



                // Creates the per-Context cache on first use, so the lookup just below always
                // finds a dictionary.
                if (!_DefaultColorSpaces.ContainsKey(Context))
                {
                    _DefaultColorSpaces[Context] = new Dictionary<PdfCosName, PdfColorSpace>();
                }


                var colorSpaceCache = _DefaultColorSpaces[Context];



                // Resolution order is cache, then the three device names, then /Pattern, then the
                // container's /Resources /ColorSpace dictionary.
                if (colorSpaceCache.ContainsKey(uriValue))
                {
                    floatValue = colorSpaceCache[uriValue];
                }
                else if (uriValue.Value == "/DeviceRGB" || uriValue.Value == "/DeviceCMYK" || uriValue.Value == "/DeviceGray")
                {
                    floatValue = Graphics.PdfColorSpace.CreateFromCosColorSpace(uriValue);
                }
                else if (uriValue.Value == "/Pattern")
                {
                    floatValue = new PdfPatternColorSpace((PdfCosArray)null);
                }
                else
                {
                    // Named spaces come from /Resources /ColorSpace of the current container; a
                    // missing Resources or ColorSpace dictionary, or a missing entry, leaves
                    // floatValue null.
                    PdfCosDictionary resourcesIndexer = Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
                    if (resourcesIndexer != null)
                    {
                        PdfCosDictionary colorSpaceIndexer = resourcesIndexer[PdfNames.ColorSpace] as PdfCosDictionary;

                        if (colorSpaceIndexer != null)
                        {
                            var itemValue = colorSpaceIndexer[uriValue];

                            if (itemValue != null)
                            {
                                floatValue = Graphics.PdfColorSpace.CreateFromCosColorSpace(itemValue);
                            }
                        }

                    }
                }


                if (floatValue != null)
                {
                    // Indexed spaces are initialised here, before any later SC/sc/SCN/scn reads
                    // colors through them; cache hits pass through this check again.
                    if (floatValue.Type == PdfColorSpaceType.Indexed)
                    {
                        (floatValue as PdfIndexedColorSpace).Init();
                    }

                    if (input.Type == PdfContentStreamOperatorType.SetStrokeColorSpace)
                    {
                        // The stack stores the real space while the emitted operator selects
                        // DeviceGray, so later color values are converted from the stored space
                        // into the one gray operand DeviceGray expects.
                        _InternalStrokeColorSpaceStack[_InternalStrokeColorSpaceStack.Count - 1] = floatValue;

                        // Pattern selections keep the original CS, since SCN with a Pattern space
                        // is passed through unchanged and still needs that space.
                        if (floatValue.Type != PdfColorSpaceType.Pattern)
                        {
                            input = new PdfSetStrokeColorSpaceOperator(PdfNames.DeviceGray);
                        }

                    }
                    else
                    {
                        _InternalFillColorSpaceStack[_InternalFillColorSpaceStack.Count - 1] = floatValue;

                        if (floatValue.Type != PdfColorSpaceType.Pattern)
                        {
                            input = new PdfSetFillColorSpaceOperator(PdfNames.DeviceGray);
                        }

                    }


                    // Cached after resolution, so later CS/cs with the same name in the same
                    // Context reuse this object instead of searching the resources again.
                    colorSpaceCache[uriValue] = floatValue;



                }




            }






            else if (input.Type == PdfContentStreamOperatorType.SetStrokeColor)
            {
                PdfSetStrokeColorOperator op = input as PdfSetStrokeColorOperator;




                // SelectMenuItem fills _ColorComponents from the operands, and ShowReference says
                // whether those values are RGB, CMYK or gray.
                var strokeColorSpace = _InternalStrokeColorSpaceStack[_InternalStrokeColorSpaceStack.Count - 1];
                strokeColorSpace.SelectMenuItem(op.ColorComponents, 0, _ColorComponents, 0);

                double[] tempColorComponents = new double[1];

                // The weights sum to 1.0, so RGB (1,1,1) gives 1.0 and (1,0,0) gives 0.21; if
                // ShowReference is none of the three cases, the operand stays 0.
                if (strokeColorSpace.ShowReference == PdfColorSpaceType.Rgb)
                {
                    tempColorComponents[0] = 0.21 * _ColorComponents[0] + 0.72 * _ColorComponents[1] + 0.07 * _ColorComponents[2];
                }
                else if (strokeColorSpace.ShowReference == PdfColorSpaceType.Cmyk)
                {
                    double r = 0, g = 0, b = 0;

                    // CMYK goes through RGB first, so both paths use the same weights.
                    PdfColorUtility.ConvertCmykToRgb(_ColorComponents, 0, ref r, ref g, ref b);

                    tempColorComponents[0] = 0.21 * r + 0.72 * g + 0.07 * b;
                }
                else if (strokeColorSpace.ShowReference == PdfColorSpaceType.Gray)
                {
                    tempColorComponents[0] = _ColorComponents[0];
                }

                // The replacement carries one operand, matching the DeviceGray space emitted when
                // the stroke color space was set.
                input = new PdfSetStrokeColorOperator(tempColorComponents);










            }


            else if (input.Type == PdfContentStreamOperatorType.SetFillColor)
            {
                PdfSetFillColorOperator op = input as PdfSetFillColorOperator;

                // Same conversion as the stroke branch, reading the current fill space.
                var fillColorSpace = _InternalFillColorSpaceStack[_InternalFillColorSpaceStack.Count - 1];
                fillColorSpace.SelectMenuItem(op.ColorComponents, 0, _ColorComponents, 0);

                double[] tempColorComponents = new double[1];

                if (fillColorSpace.ShowReference == PdfColorSpaceType.Rgb)
                {
                    tempColorComponents[0] = 0.21 * _ColorComponents[0] + 0.72 * _ColorComponents[1] + 0.07 * _ColorComponents[2];
                }
                else if (fillColorSpace.ShowReference == PdfColorSpaceType.Cmyk)
                {
                    double r = 0, g = 0, b = 0;

                    PdfColorUtility.ConvertCmykToRgb(_ColorComponents, 0, ref r, ref g, ref b);

                    tempColorComponents[0] = 0.21 * r + 0.72 * g + 0.07 * b;
                }
                else if (fillColorSpace.ShowReference == PdfColorSpaceType.Gray)
                {
                    tempColorComponents[0] = _ColorComponents[0];
                }
                input = new PdfSetFillColorOperator(tempColorComponents);
            }



            else if (input.Type == PdfContentStreamOperatorType.SetStrokeColorN)
            {
                PdfSetStrokeColorNOperator op = input as PdfSetStrokeColorNOperator;

                var strokeColorSpace = _InternalStrokeColorSpaceStack[_InternalStrokeColorSpaceStack.Count - 1];


                // With a Pattern space the operands name a pattern, so the operator is left
                // unchanged.
                if (strokeColorSpace.Type != PdfColorSpaceType.Pattern)
                {

                    strokeColorSpace.SelectMenuItem(op.ColorComponents, 0, _ColorComponents, 0);

                    double[] tempColorComponents = new double[1];

                    if (strokeColorSpace.ShowReference == PdfColorSpaceType.Rgb)
                    {
                        tempColorComponents[0] = 0.21 * _ColorComponents[0] + 0.72 * _ColorComponents[1] + 0.07 * _ColorComponents[2];
                    }
                    else if (strokeColorSpace.ShowReference == PdfColorSpaceType.Cmyk)
                    {
                        double r = 0, g = 0, b = 0;

                        PdfColorUtility.ConvertCmykToRgb(_ColorComponents, 0, ref r, ref g, ref b);

                        tempColorComponents[0] = 0.21 * r + 0.72 * g + 0.07 * b;
                    }
                    else if (strokeColorSpace.ShowReference == PdfColorSpaceType.Gray)
                    {
                        tempColorComponents[0] = _ColorComponents[0];
                    }

                    // Emitted as SC, not SCN; with DeviceGray selected a single numeric operand is
                    // enough.
                    input = new PdfSetStrokeColorOperator(tempColorComponents);
                }



            }
            else if (input.Type == PdfContentStreamOperatorType.SetFillColorN)
            {
                PdfSetFillColorNOperator op = input as PdfSetFillColorNOperator;


                var fillColorSpace = _InternalFillColorSpaceStack[_InternalFillColorSpaceStack.Count - 1];

                if (fillColorSpace.Type != PdfColorSpaceType.Pattern)
                {
                    fillColorSpace.SelectMenuItem(op.ColorComponents, 0, _ColorComponents, 0);

                    double[] tempColorComponents = new double[1];

                    if (fillColorSpace.ShowReference == PdfColorSpaceType.Rgb)
                    {
                        tempColorComponents[0] = 0.21 * _ColorComponents[0] + 0.72 * _ColorComponents[1] + 0.07 * _ColorComponents[2];
                    }
                    else if (fillColorSpace.ShowReference == PdfColorSpaceType.Cmyk)
                    {
                        double r = 0, g = 0, b = 0;

                        PdfColorUtility.ConvertCmykToRgb(_ColorComponents, 0, ref r, ref g, ref b);

                        tempColorComponents[0] = 0.21 * r + 0.72 * g + 0.07 * b;
                    }
                    else if (fillColorSpace.ShowReference == PdfColorSpaceType.Gray)
                    {
                        tempColorComponents[0] = _ColorComponents[0];
                    }


                    input = new PdfSetFillColorOperator(tempColorComponents);
                }




            }


            #region CMYK to Device Gray Operations


            else if (input.Type == PdfContentStreamOperatorType.SetCmykStroke)
            {
                var op = input as PdfSetCmykStrokeOperator;
                // K carries its four components as separate properties, so they are packed into an
                // array for ConvertCmykToRgb.
                double[] cmyk = new double[] { op.C, op.M, op.Y, op.K };
                double r = 0, g = 0, b = 0;
                PdfColorUtility.ConvertCmykToRgb(cmyk, 0, ref r, ref g, ref b);

                // K becomes G, giving the same gray level the SC/CMYK path would compute.
                input = new PdfSetGrayStrokeOperator(0.21 * r + 0.72 * g + 0.07 * b);
            }
            else if (input.Type == PdfContentStreamOperatorType.SetCmykFill)
            {
                var op = input as PdfSetCmykFillOperator;
                double[] cmyk = new double[] { op.C, op.M, op.Y, op.K };
                double r = 0, g = 0, b = 0;
                PdfColorUtility.ConvertCmykToRgb(cmyk, 0, ref r, ref g, ref b);

                input = new PdfSetGrayFillOperator(0.21 * r + 0.72 * g + 0.07 * b);
            }

            #endregion CMYK to Device Gray Operations



            #region RGB to Device Gray Operations




            else if (input.Type == PdfContentStreamOperatorType.SetRgbStroke)
            {
                var op = input as PdfSetRgbStrokeOperator;
                // RG becomes G without consulting the stacks; for example (0.5, 0.5, 0.5) gives
                // 0.5.
                input = new PdfSetGrayStrokeOperator(0.21 * op.R + 0.72 * op.G + 0.07 * op.B);
            }
            else if (input.Type == PdfContentStreamOperatorType.SetRgbFill)
            {
                var op = input as PdfSetRgbFillOperator;
                input = new PdfSetGrayFillOperator(0.21 * op.R + 0.72 * op.G + 0.07 * op.B);
            }

            #endregion RGB to Device Gray Operations






            #region Image opearators



            else if (input.Type == PdfContentStreamOperatorType.BeginImageData)
            {
                var op = input as PdfBeginImageDataOperator;



                // Inline images carry their color space in their own dictionary rather than in the
                // page resources.
                PdfColorSpace imageColorSpace = PdfColorSpace.CreateFromCosColorSpace(op.ImageDictionary[PdfNames.ColorSpace]);


                // Gray images and images whose color space cannot be created are left as they are.
                if (imageColorSpace != null && imageColorSpace.Type != PdfColorSpaceType.Gray)
                {
                    if (op.ImageData != null)
                    {
                        // The inline bytes are wrapped in a temporary stream so SaveStore can
                        // treat them like an image XObject.
                        PdfCosStream tempStream = new PdfCosStream(op.ImageDictionary.RebuildMenuItem);
                        tempStream.InternalStream = new PdfBlockStream();
                        tempStream.InternalStream.Write(op.ImageData, 0, op.ImageData.Length);

                        // flatten is false here, so a rebuilt image has no Filter and its bytes
                        // can be copied straight back into the operator.
                        var outStream = SaveStore(tempStream, imageColorSpace, false);

                        op.ImageData = (outStream.DecodedStream as PdfBlockStream).ToArray();

                        // Copies /ColorSpace from whatever SaveStore returned, so the dictionary
                        // matches the rewritten data.
                        op.ImageDictionary[PdfNames.ColorSpace] = outStream[PdfNames.ColorSpace];

                    }
                }
            }
            else if (input.Type == PdfContentStreamOperatorType.DisplayXObject)
            {
                // Only operators of this class are handled; any other Do operator is emitted
                // unchanged.
                var op = input as PdfDisplayImageXObjectOperator;

                if (op != null)
                {
                    PdfCosDictionary resourcesIndexer = Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
                    if (resourcesIndexer != null)
                    {
                        PdfCosDictionary xobjectsIndexer = resourcesIndexer[PdfNames.XObject] as PdfCosDictionary;

                        if (xobjectsIndexer != null)
                        {

                            // A name missing from /XObject or not mapped to a stream leaves
                            // everything as it is.
                            PdfCosStream imageXObject = xobjectsIndexer[op.ImageID] as PdfCosStream;

                            if (imageXObject != null)
                            {
                                PdfColorSpace imageColorSpace = PdfColorSpace.CreateFromCosColorSpace(imageXObject[PdfNames.ColorSpace]);
                                if (imageColorSpace != null)
                                {
                                    if (imageColorSpace.Type != PdfColorSpaceType.Gray)
                                    {
                                        var outputXObject = SaveStore(imageXObject, imageColorSpace, true);
                                        // The resource entry is replaced, not the operator, so Do
                                        // keeps its name and a later Do of the same name finds an
                                        // image that is already gray and skips it.
                                        xobjectsIndexer[op.ImageID] = outputXObject;
                                    }
                                }
                            }
                        }


                    }
                }

            }









            #endregion Image opearators






            output.Add(input);
        }


        /// <summary>
        /// Shadings whose color space is neither Gray nor CalGray are passed to SplitMenu; those
        /// without a color space are skipped.
        /// </summary>
        protected override void TransformShading(PdfShading shading)
        {
            if (shading.ColorSpace != null)
            {
                if (shading.ColorSpace.Type != PdfColorSpaceType.Gray && shading.ColorSpace.Type != PdfColorSpaceType.CalGray)
                {
                    shading.SplitMenu();
                }
            }
        }










        protected override void CleanUp()
        {
            PdfCosDictionary resourcesIndexer = Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
        }





        /// <summary>
        /// Returns either the same stream with its Indexed palette turned gray, or a new DeviceGray
        /// image stream built from the decoded pixels.
        /// </summary>
        PdfCosStream SaveStore(PdfCosStream image, PdfColorSpace imageColorSpace, bool flatten)
        {
            if (imageColorSpace.Type == PdfColorSpaceType.Indexed)
            {
                PdfIndexedColorSpace indexedColorSpace = imageColorSpace as PdfIndexedColorSpace;

                // A palette whose base already reduces to gray is left untouched.
                if (indexedColorSpace.BaseColorSpace.ShowReference != PdfColorSpaceType.Gray)
                {
                    indexedColorSpace.Init();

                    byte[] table = indexedColorSpace.RgbColorTable;
                    // RgbColorTable holds three bytes per entry; for example, entry (255,0,0)
                    // gives 0.21 × 255 + 0.5 = 54.05, stored as 54.
                    int count = table.Length / 3;
                    byte[] gray = new byte[count];

                    for (int i = 0; i < count; i++)
                    {
                        gray[i] = (byte)(0.21 * table[3 * i] + 0.72 * table[3 * i + 1] + 0.07 * table[3 * i + 2] + 0.5);
                    }

                    // The sample data still holds palette indices, so only the base space and
                    // table change and the same stream is returned.
                    indexedColorSpace.BaseColorSpace = new PdfGrayColorSpace();


                    indexedColorSpace.ColorTable = gray;




                }
            }
            else
            {

                // Every other color space is decoded into a PdfVisualImage and re-encoded as gray.
                PdfVisualImage visual = PdfImageDecoder.GenerateEmulator(image);

                image = DetachDockingPane(visual, flatten);


            }



            return image;
        }



        /// <summary>
        /// Builds a new 8-bit DeviceGray image stream, one byte per pixel, from the decoded image,
        /// compressing it only when flatten is true.
        /// </summary>
        PdfCosStream DetachDockingPane(PdfVisualImage image, bool flatten)
        {

            PdfBlockStream gray = new PdfBlockStream();



            int compoenntcount = image.ColorSpace.ColorComponentCount;
            int width = image.Width;
            int height = image.Height;


            // RGB images take a shortcut that weights the raw bytes directly, skipping
            // SelectMenuItem.
            bool rgb = image.ColorSpace.Type == PdfColorSpaceType.Rgb;

            if (image.BitsPerComponent == 8)
            {

                double[] temp = new double[compoenntcount];



                double r = 0, g = 0, b = 0;

                double tempDouble = 0;
                // Holds one row: width × component count bytes, one byte per component at 8 bits.
                byte[] line = new byte[image.Width * compoenntcount];

                for (int row = 0; row < height; row++)
                {
                    int readFix = image.ImageStream.Read(line, 0, line.Length);


                    for (int column = 0; column < width; column++)
                    {
                        if (rgb)
                        {
                            // For example, bytes (200,100,50) give 42 + 72 + 3.5 = 117.5; adding
                            // 0.5 before the cast rounds it to 118.
                            tempDouble = (0.21 * line[column * 3] + 0.72 * line[column * 3 + 1] + 0.07 * line[column * 3 + 2]);
                            gray.WriteByte((byte)(tempDouble + 0.5));
                        }
                        else
                        {
                            for (int i = 0; i < compoenntcount; i++)
                            {
                                // Bytes are scaled to 0..1 because SelectMenuItem is fed values in
                                // that range, just like operator operands.
                                temp[i] = (double)line[column * compoenntcount + i] / 255;
                            }

                            image.ColorSpace.SelectMenuItem(temp, 0, _ColorComponents, 0);

                            if (image.ColorSpace.ShowReference == PdfColorSpaceType.Rgb)
                            {
                                tempDouble = 0.21 * _ColorComponents[0] + 0.72 * _ColorComponents[1] + 0.07 * _ColorComponents[2];
                            }
                            else if (image.ColorSpace.ShowReference == PdfColorSpaceType.Cmyk)
                            {
                                PdfColorUtility.ConvertCmykToRgb(_ColorComponents, 0, ref r, ref g, ref b);

                                tempDouble = 0.21 * r + 0.72 * g + 0.07 * b;
                            }
                            else if (image.ColorSpace.ShowReference == PdfColorSpaceType.Gray)
                            {
                                tempDouble = _ColorComponents[0];
                            }

                            // The 0..1 gray is scaled back to a byte with rounding, so 0.5 becomes
                            // 128.
                            gray.WriteByte((byte)(tempDouble * 255 + 0.5));
                        }



                    }



                }



            }


            // Rewinds the gray data so whoever reads it next starts at the first byte.
            gray.Position = 0;



            // A fresh dictionary with only Type, Subtype, Width, Height, ColorSpace,
            // BitsPerComponent and, when flattened, Filter; no other entry from the source image
            // is copied.
            PdfCosStream output = new PdfCosStream();

            output[PdfNames.Type] = PdfNames.XObject;


            output[PdfNames.Subtype] = PdfNames.Image;
            output[PdfNames.Width] = new PdfCosNumber(image.Width);
            output[PdfNames.Height] = new PdfCosNumber(image.Height);
            output[PdfNames.ColorSpace] = PdfNames.DeviceGray;
            output[PdfNames.BitsPerComponent] = new PdfCosNumber(8);

            if (flatten)
            {
                // The /Filter entry is set only together with the compressed stream that
                // FileTree.ShowControl returns.
                output[PdfNames.Filter] = PdfNames.FlateDecode;
                output.InternalStream = FileTree.ShowControl(gray);
            }
            else
            {

                // Without flatten the raw gray bytes are stored, which the inline-image path reads
                // back through DecodedStream as a PdfBlockStream.
                output.InternalStream = gray;

            }
            return output;
        }



    }
}
