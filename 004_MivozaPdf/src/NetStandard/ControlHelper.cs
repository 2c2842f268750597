/*
 * Turns each operator reported by the content parser into a typed operator object and hands it to
 * the page transform given at construction. HandleOperator picks the operator class from the
 * operator type. It reads numeric operands from the double array starting at index 1, and takes
 * names, strings, arrays and dictionaries from the object list. Resource names for color spaces,
 * shadings, XObjects and fonts are resolved through the parser's context, which must be a
 * PdfContentStreamContainer for those operators. Operator types that match no case build nothing
 * and are not forwarded.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Transforms;

namespace Mivoza.Pdf.NetStandard
{
    /// <summary>
    /// Parser subclass whose only override is HandleOperator; the parsing loop, the context and the
    /// inline image buffers come from PdfContentParser.
    /// </summary>
    internal class ControlHelper : PdfContentParser
    {
        /// <summary>
        /// Transform that receives every operator built here through LoadDatabase; assigned once by
        /// the constructor.
        /// </summary>
        private PdfPageTransform currentAddress;
        /// <summary>
        /// Replaced on each set-font operator. It is built from the resolved font's
        /// RegisterComponent, or set to null when the font resource is not found, so it follows the
        /// most recent font selection.
        /// </summary>
        private RegistryDictionary nextLine;

        /// <summary>
        /// The transform must not be null, because HandleOperator calls it for every operator it
        /// builds.
        /// </summary>
        internal ControlHelper(PdfPageTransform currentAddress)
        {
            this.currentAddress = currentAddress;
        }

        /// <summary>
        /// Builds at most one operator per call. In the double array, element 0 is used as the
        /// number of numeric operands and the values follow from index 1, so "0.2 0.4 0.6 sc" is
        /// read as [3, 0.2, 0.4, 0.6].
        /// </summary>
        public override void HandleOperator(PdfContentStreamOperatorType operatorType, double[] doubleOperands, List<PdfCosObject> objectOperands)
        {
            // Initial version of operator created by parser
            PdfContentStreamOperator operatorToken = null;
            // Operators without operands
            switch (operatorType)
            {
                // These operators need only their type. None of them matches a branch of the
                // if-chain below, so the object built here is the one forwarded.
                case PdfContentStreamOperatorType.CloseFillNonZeroStroke:
                case PdfContentStreamOperatorType.CloseFillEvenOddStroke:
                case PdfContentStreamOperatorType.FillNonZeroStroke:
                case PdfContentStreamOperatorType.FillEvenOddStroke:
                case PdfContentStreamOperatorType.BeginText:
                case PdfContentStreamOperatorType.BeginCompatibilitySection:
                case PdfContentStreamOperatorType.EndMarkedContent:
                case PdfContentStreamOperatorType.EndText:
                case PdfContentStreamOperatorType.EndCompatibilitySection:
                case PdfContentStreamOperatorType.FillNonZero:
                case PdfContentStreamOperatorType.FillNonZero2:
                case PdfContentStreamOperatorType.FillOddEven:
                case PdfContentStreamOperatorType.CloseSubpath:
                case PdfContentStreamOperatorType.EndPath:
                case PdfContentStreamOperatorType.SaveGraphicsState:
                case PdfContentStreamOperatorType.RestoreGraphicsState:
                case PdfContentStreamOperatorType.Stroke:
                case PdfContentStreamOperatorType.CloseStroke:
                case PdfContentStreamOperatorType.MoveStartNextTextLine:
                case PdfContentStreamOperatorType.SetClipNonZero:
                case PdfContentStreamOperatorType.SetClipEvenOdd:
                    {
                        operatorToken = new PdfContentStreamOperator(operatorType);
                        break;
                    }
                // Any other type leaves the token null so the chain below can build it; a type
                // matched by neither part is dropped.
                default:
                    break;
            }

            // Fixed-arity operators read their operands by position from index 1 onward and rely
            // on the parser having supplied every one of them.
            if (operatorType == PdfContentStreamOperatorType.CCurveTo)
            {
                operatorToken = new PdfCCurveToOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4], doubleOperands[5], doubleOperands[6]);
            }
            else if (operatorType == PdfContentStreamOperatorType.ConcatenateMatrix)
            {
                operatorToken = new PdfConcatenateMatrixOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4], doubleOperands[5], doubleOperands[6]);
            }
            else if (operatorType == PdfContentStreamOperatorType.SetType3GlyphWidth)
            {
                operatorToken = new PdfSetType3GlyphWidthOperator(doubleOperands[1], doubleOperands[2]);
            }
            else if (operatorType == PdfContentStreamOperatorType.SetType3GlyphWidthAndBoundingBox)
            {
                operatorToken = new PdfSetType3GlyphWidthAndBoundingBoxOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4], doubleOperands[5], doubleOperands[6]);
            }
            else if (operatorType == PdfContentStreamOperatorType.SetGrayFill)
            {
                operatorToken = new PdfSetGrayFillOperator(doubleOperands[1]);
            }
            else if (operatorType == PdfContentStreamOperatorType.SetGrayStroke)
            {
                operatorToken = new PdfSetGrayStrokeOperator(doubleOperands[1]);
            }
            else if (operatorType == PdfContentStreamOperatorType.SetRgbFill)
            {
                operatorToken = new PdfSetRgbFillOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3]);
            }
            else if (operatorType == PdfContentStreamOperatorType.SetRgbStroke)
            {
                operatorToken = new PdfSetRgbStrokeOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3]);
            }
            else if (operatorType == PdfContentStreamOperatorType.SetCmykFill)
            {
                operatorToken = new PdfSetCmykFillOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4]);
            }
            else if (operatorType == PdfContentStreamOperatorType.SetCmykStroke)
            {
                operatorToken = new PdfSetCmykStrokeOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4]);
            }
            else if (operatorType == PdfContentStreamOperatorType.SetFlatnessTolerance)
            {
                operatorToken = new PdfSetFlatnessToleranceOperator(doubleOperands[1]);
            }
            else if (operatorType == PdfContentStreamOperatorType.SetLineJoin)
            {
                // The number is cast straight to the enum, so a value outside its defined members
                // still becomes an enum value.
                operatorToken = new PdfSetLineJoinOperator((PdfLineJoin)doubleOperands[1]);
            }
            else if (operatorType == PdfContentStreamOperatorType.SetLineCap)
            {
                operatorToken = new PdfSetLineCapOperator((PdfLineCap)doubleOperands[1]);
            }
            else if (operatorType == PdfContentStreamOperatorType.LineTo)
            {
                operatorToken = new PdfLineToOperator(doubleOperands[1], doubleOperands[2]);
            }
            else if (operatorType == PdfContentStreamOperatorType.MoveTo)
            {
                operatorToken = new PdfMoveToOperator(doubleOperands[1], doubleOperands[2]);
            }
            else if (operatorType == PdfContentStreamOperatorType.SetMiterLimit)
            {
                operatorToken = new PdfSetMiterLimitOperator(doubleOperands[1]);
            }
            else if (operatorType == PdfContentStreamOperatorType.Rectangle)
            {
                operatorToken = new PdfRectangleOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4]);
            }
            // Operators that need array rebuild
            else if (operatorType == PdfContentStreamOperatorType.SetFillColor)
            {
                // The count at index 0 sizes the component array, and a fractional count is
                // truncated by the int cast. For [3, 0.2, 0.4, 0.6] the copy starts at index 1 and
                // gives [0.2, 0.4, 0.6].
                double[] values = new double[(int)doubleOperands[0]];
                Array.Copy(doubleOperands, 1, values, 0, values.Length);
                operatorToken = new PdfSetFillColorOperator(values);
            }
            else if (operatorType == PdfContentStreamOperatorType.SetStrokeColor)
            {
                double[] values = new double[(int)doubleOperands[0]];
                Array.Copy(doubleOperands, 1, values, 0, values.Length);
                operatorToken = new PdfSetStrokeColorOperator(values);
            }
            else if (operatorType == PdfContentStreamOperatorType.SetFillColorN)
            {
                // With a count of zero, as when a pattern is selected by name alone, the values
                // stay null rather than becoming an empty array.
                double[] values = null;
                if (doubleOperands[0] > 0)
                {
                    values = new double[(int)doubleOperands[0]];
                    Array.Copy(doubleOperands, 1, values, 0, values.Length);
                }
                // The name is optional; a first object operand that is not a name also gives null.
                PdfCosName name = null;
                if (objectOperands.Count > 0)
                {
                    name = objectOperands[0] as PdfCosName;
                }
                operatorToken = new PdfSetFillColorNOperator(values, name);
            }
            else if (operatorType == PdfContentStreamOperatorType.SetStrokeColorN)
            {
                // Same layout as the fill variant: components only when the count is positive,
                // pattern name from the first object operand.
                double[] values = null;
                if (doubleOperands[0] > 0)
                {
                    values = new double[(int)doubleOperands[0]];
                    Array.Copy(doubleOperands, 1, values, 0, values.Length);
                }
                PdfCosName name = null;
                if (objectOperands.Count > 0)
                {
                    name = objectOperands[0] as PdfCosName;
                }
                operatorToken = new PdfSetStrokeColorNOperator(values, name);
            }
            else if (operatorType == PdfContentStreamOperatorType.SetCharacterSpacing)
            {
                operatorToken = new PdfSetCharacterSpacingOperator(doubleOperands[1]);
            }
            else if (operatorType == PdfContentStreamOperatorType.MoveTextPosition)
            {
                operatorToken = new PdfMoveTextPositionOperator(doubleOperands[1], doubleOperands[2]);
            }
            else if (operatorType == PdfContentStreamOperatorType.MoveTextPositionSetLeading)
            {
                operatorToken = new PdfMoveTextPositionSetLeadingOperator(doubleOperands[1], doubleOperands[2]);
            }
            else if (operatorType == PdfContentStreamOperatorType.SetTextLeading)
            {
                operatorToken = new PdfSetTextLeadingOperator(doubleOperands[1]);
            }
            else if (operatorType == PdfContentStreamOperatorType.SetTextMatrix)
            {
                operatorToken = new PdfSetTextMatrixOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4], doubleOperands[5], doubleOperands[6]);
            }
            else if (operatorType == PdfContentStreamOperatorType.SetTextRendering)
            {
                // The mode is truncated to an int, so 2.0 becomes 2.
                operatorToken = new PdfSetTextRenderingOperator((int)doubleOperands[1]);
            }
            else if (operatorType == PdfContentStreamOperatorType.SetTextRise)
            {
                operatorToken = new PdfSetTextRiseOperator(doubleOperands[1]);
            }
            else if (operatorType == PdfContentStreamOperatorType.SetWordSpacing)
            {
                operatorToken = new PdfSetWordSpacingOperator(doubleOperands[1]);
            }
            else if (operatorType == PdfContentStreamOperatorType.SetTextHorizontalScaling)
            {
                operatorToken = new PdfSetTextHorizontalScalingOperator(doubleOperands[1]);
            }
            else if (operatorType == PdfContentStreamOperatorType.VCurveTo)
            {
                operatorToken = new PdfVCurveToOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4]);
            }
            else if (operatorType == PdfContentStreamOperatorType.SetLineWidth)
            {
                operatorToken = new PdfSetLineWidthOperator(doubleOperands[1]);
            }
            else if (operatorType == PdfContentStreamOperatorType.YCurveTo)
            {
                operatorToken = new PdfYCurveToOperator(doubleOperands[1], doubleOperands[2], doubleOperands[3], doubleOperands[4]);
            }
            else if (operatorType == PdfContentStreamOperatorType.SetFillColorSpace)
            {
                // A name found among the container's color space resources is replaced by that
                // resource. A name with no resource, such as a device space written directly, is
                // passed on as the name itself.
                PdfCosName name = null;
                PdfCosObject cs = null;
                if (objectOperands.Count > 0)
                {
                    name = objectOperands[0] as PdfCosName;
                    // Requires the context to be a PdfContentStreamContainer; with any other
                    // context the as-cast gives null and the call throws.
                    cs = (context as PdfContentStreamContainer).GetColorSpaceResource(name);
                    if (cs == null)
                    {
                        cs = name;
                    }
                }
                // The operator keeps both the original name and the color space built from the
                // resolved object, and gets the container as its context.
                operatorToken = new PdfSetFillColorSpaceOperator(name, PdfColorSpace.CreateFromCosColorSpace(cs));
                operatorToken.Context = context as PdfContentStreamContainer;
            }
            else if (operatorType == PdfContentStreamOperatorType.SetStrokeColorSpace)
            {
                // Mirrors the fill color space branch, including the fallback from an unresolved
                // name to the name itself.
                PdfCosName name = null;
                PdfCosObject cs = null;
                if (objectOperands.Count > 0)
                {
                    name = objectOperands[0] as PdfCosName;
                    cs = (context as PdfContentStreamContainer).GetColorSpaceResource(name);
                    if (cs == null)
                    {
                        cs = name;
                    }
                }
                operatorToken = new PdfSetStrokeColorSpaceOperator(name, PdfColorSpace.CreateFromCosColorSpace(cs));
                operatorToken.Context = context as PdfContentStreamContainer;
            }
            else if (operatorType == PdfContentStreamOperatorType.SetGraphicsState)
            {
                // Only the name of the graphics state is stored. Unlike color spaces and shadings,
                // it is not looked up in the resources here.
                PdfCosName name = null;
                if (objectOperands.Count > 0)
                {
                    name = objectOperands[0] as PdfCosName;
                }
                operatorToken = new PdfSetGraphicsStateOperator(name);
            }
            else if (operatorType == PdfContentStreamOperatorType.SetShading)
            {
                PdfCosName name = null;
                // Stays null when the name has no shading resource or the resource is not a
                // dictionary container.
                PdfCosDictionaryContainer shading = null;
                if (objectOperands.Count > 0)
                {
                    name = objectOperands[0] as PdfCosName;
                    shading = (context as PdfContentStreamContainer).GetShadingResource(name) as PdfCosDictionaryContainer;
                }
                operatorToken = new PdfSetShadingOperator(name, shading);
            }
            else if (operatorType == PdfContentStreamOperatorType.SetRenderingIntent)
            {
                PdfCosName name = null;
                if (objectOperands.Count > 0)
                {
                    name = objectOperands[0] as PdfCosName;
                }
                operatorToken = new PdfSetRenderingIntentOperator(name);
            }
            else if (operatorType == PdfContentStreamOperatorType.BeginMarkedContentPropertyList)
            {
                PdfCosName name = null;
                if (objectOperands.Count > 0)
                {
                    name = objectOperands[0] as PdfCosName;
                }
                // The second object operand, the inline property list or its name, is passed
                // through unchanged.
                operatorToken = new PdfBeginMarkedContentPropertyListOperator(name, objectOperands[1]);
            }
            else if (operatorType == PdfContentStreamOperatorType.BeginMarkedContent)
            {
                PdfCosName name = null;
                if (objectOperands.Count > 0)
                {
                    name = objectOperands[0] as PdfCosName;
                }
                operatorToken = new PdfBeginMarkedContentOperator(name);
            }
            else if (operatorType == PdfContentStreamOperatorType.DefineMarkedContentPropertyList)
            {
                PdfCosName name = null;
                if (objectOperands.Count > 0)
                {
                    name = objectOperands[0] as PdfCosName;
                }
                operatorToken = new PdfDefineMarkedContentPropertyListOperator(name, objectOperands[1]);
            }
            else if (operatorType == PdfContentStreamOperatorType.DefineMarkedContent)
            {
                PdfCosName name = null;
                if (objectOperands.Count > 0)
                {
                    name = objectOperands[0] as PdfCosName;
                }
                operatorToken = new PdfDefineMarkedContentOperator(name);
            }
            else if (operatorType == PdfContentStreamOperatorType.SetLineDashPattern)
            {
                // The dash array comes from the first object operand and the phase from the first
                // numeric operand. A missing or non-array operand gives a null pattern rather than
                // an empty one.
                PdfCosArray array = null;
                if (objectOperands.Count > 0)
                {
                    array = objectOperands[0] as PdfCosArray;
                }
                operatorToken = new PdfSetLineDashPatternOperator(array == null ? null : array.ExtractXmlFile(), doubleOperands[1]);
            }
            else if (operatorType == PdfContentStreamOperatorType.DisplayXObject)
            {
                // Only a resolved stream whose /Subtype is /Image becomes an image operator
                // carrying the stream. Anything else becomes a form operator that carries just the
                // name, including a name with no resource or a resource that is not a stream.
                string subtype = null;
                PdfCosName name = objectOperands[0] as PdfCosName;
                PdfContentStreamContainer container = context as PdfContentStreamContainer;
                PdfCosStream xobject = container.GetXObjectResource(name) as PdfCosStream;
                if (xobject != null)
                {
                    subtype = xobject.ExtractRegistry("/Subtype", null);
                }
                if (subtype == "/Image")
                {
                    operatorToken = new PdfDisplayImageXObjectOperator(objectOperands[0] as PdfCosName, xobject);
                }
                else
                {
                    operatorToken = new PdfDisplayFormXObjectOperator(objectOperands[0] as PdfCosName);
                }
                // Both kinds get the container as context.
                operatorToken.Context = container;
            }
            else if (operatorType == PdfContentStreamOperatorType.SetTextFontAndSize)
            {
                // The font name is resolved to its dictionary, and a PdfFont is made only when
                // that dictionary is found. The size is numeric operand 1, so "/F1 12 Tf" gives
                // name /F1 and size 12.
                PdfCosName name = null;
                PdfFont font = null;
                if (objectOperands.Count > 0)
                {
                    name = objectOperands[0] as PdfCosName;
                    PdfCosDictionary fd = (context as PdfContentStreamContainer).GetFontResource(name);
                    if (fd != null)
                    {
                        font = PdfFont.DisposeConfig(fd);
                    }
                }
                PdfSetTextFontAndSizeOperator fontOperator = new PdfSetTextFontAndSizeOperator(name, doubleOperands[1], font);
                fontOperator.Context = context as PdfContentStreamContainer;
                if (font != null)
                {
                    nextLine = new RegistryDictionary(font.RegisterComponent, null);
                }
                else
                {
                    nextLine = null;
                }
                operatorToken = fontOperator;
            }
            else if (operatorType == PdfContentStreamOperatorType.ShowText)
            {
                // A non-string operand gives null text instead of an error.
                PdfCosString str = null;
                if (objectOperands.Count > 0)
                {
                    str = objectOperands[0] as PdfCosString;
                }
                operatorToken = new PdfShowTextOperator(str);
            }
            else if (operatorType == PdfContentStreamOperatorType.ShowText2)
            {
                // The first object operand is kept only if it is an array; otherwise null is
                // passed.
                PdfCosArray array = null;
                if (objectOperands.Count > 0)
                {
                    array = objectOperands[0] as PdfCosArray;
                }
                operatorToken = new PdfShowText2Operator(array);
            }
            else if (operatorType == PdfContentStreamOperatorType.ShowText3)
            {
                PdfCosString str = null;
                if (objectOperands.Count > 0)
                {
                    str = objectOperands[0] as PdfCosString;
                }
                operatorToken = new PdfShowText3Operator(str);
            }
            else if (operatorType == PdfContentStreamOperatorType.ShowText4)
            {
                PdfCosString str = null;
                if (objectOperands.Count > 0)
                {
                    str = objectOperands[0] as PdfCosString;
                }
                // The string comes from the object list and the two numbers from numeric positions
                // 1 and 2, in that order.
                operatorToken = new PdfShowText4Operator(str, doubleOperands[1], doubleOperands[2]);
            }
            else if (operatorType == PdfContentStreamOperatorType.BeginImage)
            {
                // Inline image: the dictionary is read from the parser's work buffer, then
                // HandleInlineImage reads the image data that follows it.
                PdfCosDictionary imageDictionary = categoryMap.DisposePane(workBuffer, 0, 0);
                PdfVisualImage image = HandleInlineImage(context as PdfContentStreamContainer, imageDictionary, true);
                // The buffer is sized to the image stream's length and wrapped in a fixed-size
                // MemoryStream, so WriteTo fills exactly that buffer.
                byte[] buffer = new byte[image.ImageStream.Length];
                System.IO.MemoryStream stream = new System.IO.MemoryStream(buffer);
                image.ImageStream.WriteTo(stream);
                // For an image mask every byte is inverted bitwise, so 0x0F becomes 0xF0 and 0xFF
                // becomes 0x00.
                if (image.IsImageMask)
                {
                    for (int i = 0; i < buffer.Length; i++)
                    {
                        buffer[i] = (byte)~buffer[i];
                    }
                }
                // The filter entry is cleared so the dictionary sent along with the buffer names
                // no filter for those bytes.
                imageDictionary[PdfNames.Filter] = null;
                operatorToken = new PdfBeginImageDataOperator(imageDictionary, buffer);
            }
            // Only a built operator reaches the transform; types handled by no branch are skipped
            // without error.
            if (operatorToken != null)
            {
                currentAddress.LoadDatabase(operatorToken);
            }
        }
    }
}
