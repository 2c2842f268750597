/*
 * Base type for content-stream operators. A static table maps each PdfContentStreamOperatorType to
 * its PDF operator code, and subclasses override FindAction, which receives the output stream. The
 * shown subclasses handle their operands first and then call the base FindAction, which passes the
 * code from the table to StreamSite.CheckActivator. Two static helpers pack an operator code,
 * taken from a string or from a byte buffer, into an integer that is cast to the enum type.
 */
using System.IO;

namespace Mivoza.Pdf.Graphics.Operators
{
    public class PdfContentStreamOperator
    {
        /// <summary>
        /// Shared by every instance and filled once in the static constructor. Any enum value
        /// missing from it makes OpCode, CopyMethod and FindAction throw KeyNotFoundException.
        /// </summary>
        private static System.Collections.Generic.Dictionary<PdfContentStreamOperatorType, string> opCodes;
        /// <summary>
        /// Set only from inside the assembly. PdfDisplayFormXObjectOperator reads it to find the
        /// dictionary where the resource search for its form begins.
        /// </summary>
        private PdfContentStreamContainer context;
        private PdfContentStreamOperatorType type;


        public PdfContentStreamContainer Context
        {
            get
            {
                return context;
            }
            internal set
            {
                context = value;
            }
        }


        public PdfContentStreamOperatorType Type
        {
            get
            {
                return type;
            }
            // Type has a public setter, so changing it after construction changes the code
            // FindAction passes on without touching the subclass's operands.
            set
            {
                type = value;
            }
        }


        public string OpCode
        {
            get
            {
                return opCodes[type];
            }
        }

        static PdfContentStreamOperator()
        {
            opCodes = new System.Collections.Generic.Dictionary<PdfContentStreamOperatorType, string>();
            // Case matters here: b and B, f and F and similar pairs are different operators, so
            // each gets its own entry. FillNonZero and FillNonZero2 both fill with the nonzero
            // rule, because F is the older spelling of f.
            opCodes[PdfContentStreamOperatorType.CloseFillNonZeroStroke] = "b";
            opCodes[PdfContentStreamOperatorType.FillNonZeroStroke] = "B";
            opCodes[PdfContentStreamOperatorType.CloseFillEvenOddStroke] = "b*";
            opCodes[PdfContentStreamOperatorType.FillEvenOddStroke] = "B*";
            opCodes[PdfContentStreamOperatorType.BeginMarkedContentPropertyList] = "BDC";
            opCodes[PdfContentStreamOperatorType.BeginImage] = "BI";
            opCodes[PdfContentStreamOperatorType.BeginMarkedContent] = "BMC";
            opCodes[PdfContentStreamOperatorType.BeginText] = "BT";
            opCodes[PdfContentStreamOperatorType.BeginCompatibilitySection] = "BX";
            opCodes[PdfContentStreamOperatorType.CCurveTo] = "c";
            opCodes[PdfContentStreamOperatorType.ConcatenateMatrix] = "cm";
            opCodes[PdfContentStreamOperatorType.SetFillColorSpace] = "cs";
            opCodes[PdfContentStreamOperatorType.SetStrokeColorSpace] = "CS";
            opCodes[PdfContentStreamOperatorType.SetLineDashPattern] = "d";
            opCodes[PdfContentStreamOperatorType.SetType3GlyphWidth] = "d0";
            opCodes[PdfContentStreamOperatorType.SetType3GlyphWidthAndBoundingBox] = "d1";
            opCodes[PdfContentStreamOperatorType.DisplayXObject] = "Do";
            opCodes[PdfContentStreamOperatorType.DefineMarkedContentPropertyList] = "DP";
            opCodes[PdfContentStreamOperatorType.EndImage] = "EI";
            opCodes[PdfContentStreamOperatorType.EndMarkedContent] = "EMC";
            opCodes[PdfContentStreamOperatorType.EndText] = "ET";
            opCodes[PdfContentStreamOperatorType.EndCompatibilitySection] = "EX";
            opCodes[PdfContentStreamOperatorType.FillNonZero] = "f";
            opCodes[PdfContentStreamOperatorType.FillNonZero2] = "F";
            opCodes[PdfContentStreamOperatorType.FillOddEven] = "f*";
            opCodes[PdfContentStreamOperatorType.SetGrayFill] = "g";
            opCodes[PdfContentStreamOperatorType.SetGrayStroke] = "G";
            opCodes[PdfContentStreamOperatorType.SetGraphicsState] = "gs";
            opCodes[PdfContentStreamOperatorType.CloseSubpath] = "h";
            opCodes[PdfContentStreamOperatorType.SetFlatnessTolerance] = "i";
            opCodes[PdfContentStreamOperatorType.BeginImageData] = "ID";
            opCodes[PdfContentStreamOperatorType.SetLineJoin] = "j";
            opCodes[PdfContentStreamOperatorType.SetLineCap] = "J";
            opCodes[PdfContentStreamOperatorType.SetCmykFill] = "k";
            opCodes[PdfContentStreamOperatorType.SetCmykStroke] = "K";
            opCodes[PdfContentStreamOperatorType.LineTo] = "l";
            opCodes[PdfContentStreamOperatorType.MoveTo] = "m";
            opCodes[PdfContentStreamOperatorType.SetMiterLimit] = "M";
            opCodes[PdfContentStreamOperatorType.DefineMarkedContent] = "MP";
            opCodes[PdfContentStreamOperatorType.EndPath] = "n";
            opCodes[PdfContentStreamOperatorType.SaveGraphicsState] = "q";
            opCodes[PdfContentStreamOperatorType.RestoreGraphicsState] = "Q";
            opCodes[PdfContentStreamOperatorType.Rectangle] = "re";
            opCodes[PdfContentStreamOperatorType.SetRgbFill] = "rg";
            opCodes[PdfContentStreamOperatorType.SetRgbStroke] = "RG";
            opCodes[PdfContentStreamOperatorType.SetRenderingIntent] = "ri";
            opCodes[PdfContentStreamOperatorType.CloseStroke] = "s";
            opCodes[PdfContentStreamOperatorType.Stroke] = "S";
            opCodes[PdfContentStreamOperatorType.SetFillColor] = "sc";
            opCodes[PdfContentStreamOperatorType.SetStrokeColor] = "SC";
            opCodes[PdfContentStreamOperatorType.SetFillColorN] = "scn";
            opCodes[PdfContentStreamOperatorType.SetStrokeColorN] = "SCN";
            opCodes[PdfContentStreamOperatorType.SetShading] = "sh";
            opCodes[PdfContentStreamOperatorType.MoveStartNextTextLine] = "T*";
            opCodes[PdfContentStreamOperatorType.SetCharacterSpacing] = "Tc";
            opCodes[PdfContentStreamOperatorType.MoveTextPosition] = "Td";
            opCodes[PdfContentStreamOperatorType.MoveTextPositionSetLeading] = "TD";
            opCodes[PdfContentStreamOperatorType.SetTextFontAndSize] = "Tf";
            opCodes[PdfContentStreamOperatorType.ShowText] = "Tj";
            opCodes[PdfContentStreamOperatorType.ShowText2] = "TJ";
            opCodes[PdfContentStreamOperatorType.SetTextLeading] = "TL";
            opCodes[PdfContentStreamOperatorType.SetTextMatrix] = "Tm";
            opCodes[PdfContentStreamOperatorType.SetTextRendering] = "Tr";
            opCodes[PdfContentStreamOperatorType.SetTextRise] = "Ts";
            opCodes[PdfContentStreamOperatorType.SetWordSpacing] = "Tw";
            opCodes[PdfContentStreamOperatorType.SetTextHorizontalScaling] = "Tz";
            opCodes[PdfContentStreamOperatorType.VCurveTo] = "v";
            opCodes[PdfContentStreamOperatorType.SetLineWidth] = "w";
            opCodes[PdfContentStreamOperatorType.SetClipNonZero] = "W";
            opCodes[PdfContentStreamOperatorType.SetClipEvenOdd] = "W*";
            opCodes[PdfContentStreamOperatorType.YCurveTo] = "y";
            // The last two entries are the text-showing operators written as the apostrophe and
            // the double quote, whose codes are punctuation rather than letters.
            opCodes[PdfContentStreamOperatorType.ShowText3] = "'";
            opCodes[PdfContentStreamOperatorType.ShowText4] = "\"";
        }

        /// <summary>
        /// Subclasses pass their fixed type here, and the base class keeps no operands.
        /// </summary>
        public PdfContentStreamOperator(PdfContentStreamOperatorType type)
        {
            this.type = type;
        }


        internal virtual void FindAction(Stream stream)
        {
            // The shown subclasses call this after their operands, because PDF syntax puts the
            // operands before the operator.
            Mivoza.Pdf.NetStandard.StreamSite.CheckActivator(stream, opCodes[type]);
        }


        /// <summary>
        /// Packs the characters big-endian into an int, with the last character in the low byte.
        /// For cm, 'm' (109) × 1 plus 'c' (99) × 256 gives 25453. The result is cast to the enum
        /// with no check that a member has that value, and an empty string gives 0.
        /// </summary>
        internal static PdfContentStreamOperatorType CleanSolution(string opCode)
        {
            int value = 0;
            int factor = 1;
            // factor is 256 raised to the character's position counted from the end, so one int
            // holds at most four 8-bit characters.
            for (int i = opCode.Length - 1; i >= 0; i--)
            {
                value += opCode[i] * factor;
                factor *= 256;
            }
            return (PdfContentStreamOperatorType)value;
        }


        /// <summary>
        /// Static counterpart of OpCode for callers that have only a type. It throws the same
        /// KeyNotFoundException for unmapped types.
        /// </summary>
        internal static string CopyMethod(PdfContentStreamOperatorType operatorType)
        {
            return opCodes[operatorType];
        }


        /// <summary>
        /// Uses the same packing as CleanSolution, but over the first length bytes of data. For
        /// example, bytes 66 and 84 (BT) give 84 + 66 × 256 = 16980. length must not exceed
        /// data.Length.
        /// </summary>
        internal static PdfContentStreamOperatorType ReplaceComponent(byte[] data, int length)
        {
            int value = 0;
            int factor = 1;
            for (int i = length - 1; i >= 0; i--)
            {
                value += data[i] * factor;
                factor *= 256;
            }
            return (PdfContentStreamOperatorType)value;
        }
    }
}
