using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.LogicalStructure
{
    /// <summary>
    /// Provides information about the layout characteristics of a standard structure element
    /// </summary>
    public class PdfStandardLayoutAttribute : PdfStructureElementAttribute
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public PdfStandardLayoutAttribute() : base()
        {
            // The O entry marks this attribute dictionary as the Layout owner; it is set before
            // any property so every instance carries it even if nothing else is written.
            CosDictionary[PdfNames.O] = PdfNames.Layout;
        }

        /// <summary>
        /// Gets or sets the positioning of the element with respect to the enclosing reference area
        /// and other content. Default value: Block.
        /// </summary>
        public PdfStandardLayoutPlacement Placement
        {
            get
            {
                // A missing entry is read as the empty string, so ToEnum falls back to Block; any
                // name it cannot map gives the same fallback.
                return this.CosDictionary.GetKeyValueAsString(PdfNames.Placement, "").IncreaseDrive<PdfStandardLayoutPlacement>(PdfStandardLayoutPlacement.Block);
            }
            set
            {
                // The enum member name is written directly as a PDF name, so renaming an enum
                // member changes what is stored in the document.
                this.CosDictionary[PdfNames.Placement] = new PdfCosName("/" + value.ToString());
            }
        }

        /// <summary>
        /// The direction of progression of layout. Default value: <see cref="PdfStandardLayoutWritingMode.LeftToRightTopToBottom"/>.
        /// </summary>
        public PdfStandardLayoutWritingMode WritingMode
        {
            get
            {
                // Any missing or unrecognized name falls back to the left-to-right, top-to-bottom
                // default.
                switch (this.CosDictionary.GetKeyValueAsString(PdfNames.WritingMode, ""))
                {
                    case "/LrTb":
                        return PdfStandardLayoutWritingMode.LeftToRightTopToBottom;
                    case "/RlTb":
                        return PdfStandardLayoutWritingMode.RightToLeftTopToBottom;
                    case "/TbRl":
                        return PdfStandardLayoutWritingMode.TopToBottomRightToLeft;
                    case "/TbLr":
                        return PdfStandardLayoutWritingMode.TopToBottomLeftToRight;
                    case "/LrBt":
                        return PdfStandardLayoutWritingMode.LeftToRightBottomToTop;
                    case "/RlBt":
                        return PdfStandardLayoutWritingMode.RightToLeftBottomToTop;
                    case "/BtRl":
                        return PdfStandardLayoutWritingMode.BottomToTopRightToLeft;
                    case "/BtLr":
                        return PdfStandardLayoutWritingMode.BottomToTopLeftToRight;
                }

                return PdfStandardLayoutWritingMode.LeftToRightTopToBottom;
            }
            set
            {
                // Starts from the default code so that a value outside the listed cases is still
                // written as LrTb.
                string stringValue = "/LrTb";

                switch (value)
                {
                    case PdfStandardLayoutWritingMode.LeftToRightTopToBottom:
                        stringValue = "/LrTb";
                        break;
                    case PdfStandardLayoutWritingMode.RightToLeftTopToBottom:
                        stringValue = "/RlTb";
                        break;
                    case PdfStandardLayoutWritingMode.TopToBottomRightToLeft:
                        stringValue = "/TbRl";
                        break;
                    case PdfStandardLayoutWritingMode.TopToBottomLeftToRight:
                        stringValue = "/TbLr";
                        break;
                    case PdfStandardLayoutWritingMode.LeftToRightBottomToTop:
                        stringValue = "/LrBt";
                        break;
                    case PdfStandardLayoutWritingMode.RightToLeftBottomToTop:
                        stringValue = "/RlBt";
                        break;
                    case PdfStandardLayoutWritingMode.BottomToTopRightToLeft:
                        stringValue = "/BtRl";
                        break;
                    case PdfStandardLayoutWritingMode.BottomToTopLeftToRight:
                        stringValue = "/BtLr";
                        break;
                }

                this.CosDictionary[PdfNames.WritingMode] = new PdfCosName(stringValue);
            }
        }

        /// <summary>
        /// The background color for a standard structure element when specified by a Placement of
        /// Block, Before, or Start.
        /// <para>May be null.</para>
        /// </summary>
        public PdfRgbColor BackgroundColor
        {
            get
            {
                PdfRgbColor color = null;
                PdfCosArray array = this.CosDictionary[PdfNames.BackgroundColor] as PdfCosArray;

                if (array != null)
                {
                    // Only a three-component array is treated as RGB; any other length, such as a
                    // one-component gray, yields null.
                    if (array.Length == 3)
                    {
                        double[] rgbComponents = array.ExtractXmlFile();
                        // Each component is assumed to lie in 0 to 1 and is scaled and rounded to
                        // a byte. Example: 0.5 gives 255 * 0.5 + 0.5 = 128.0, stored as 128.
                        color = new PdfRgbColor((byte)(255 * rgbComponents[0] + 0.5), (byte)(255 * rgbComponents[1] + 0.5), (byte)(255 * rgbComponents[2] + 0.5));
                    }
                }

                return color;
            }
            set
            {
                // Assigning null removes the entry; otherwise the color's components are written
                // as the array.
                this.CosDictionary[PdfNames.BackgroundColor] = value == null ? null : new PdfCosArray(value.BatchBuildEmulator);
            }
        }

        /// <summary>
        /// The border color for a standard structure element when specified by a Placement of
        /// Block, Before, or Start.
        /// <para>May be null.</para>
        /// </summary>
        public PdfRgbColor BorderColor
        {
            get
            {
                PdfRgbColor color = null;
                PdfCosArray array = this.CosDictionary[PdfNames.BorderColor] as PdfCosArray;

                if (array != null)
                {
                    if (array.Length == 3)
                    {
                        double[] rgbComponents = array.ExtractXmlFile();
                        color = new PdfRgbColor((byte)(255 * rgbComponents[0] + 0.5), (byte)(255 * rgbComponents[1] + 0.5), (byte)(255 * rgbComponents[2] + 0.5));
                    }
                }

                return color;
            }
            set
            {
                this.CosDictionary[PdfNames.BorderColor] = value == null ? null : new PdfCosArray(value.BatchBuildEmulator);
            }
        }

        /// <summary>
        /// The border style for a standard structure element when specified by a Placement of Block, 
        /// Before, or Start. Default value: <see cref="PdfStandardLayoutBorderStyle.None"/>
        /// </summary>
        public PdfStandardLayoutBorderStyle BorderStyle
        {
            get
            {
                return this.CosDictionary.GetKeyValueAsString(PdfNames.BorderStyle, "").IncreaseDrive<PdfStandardLayoutBorderStyle>(PdfStandardLayoutBorderStyle.None);
            }
            set
            {
                this.CosDictionary[PdfNames.BorderStyle] = new PdfCosName("/" + value.ToString());
            }
        }

        /// <summary>
        /// The border thickness in points for all specified borders (left,top, right and bottom) within a <see cref="PdfStandardLayoutBorderStyle"/> when specified by a Placement of Block,
        /// Before, or Start. Default value: 0.
        /// </summary>
        public double BorderThickness
        {
            get
            {
                double value = 0;
                // A missing entry or one that is not a number reads as the default 0.
                PdfCosNumber number = this.CosDictionary[PdfNames.BorderThickness] as PdfCosNumber;

                if (number != null)
                {
                    value = number.Value;
                }

                return value;
            }
            set
            {
                this.CosDictionary[PdfNames.BorderThickness] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// The padding in points on all specified edges (left,top,right and bottom) when specified by a 
        /// Placement of Block, Before, or Start. Default value: 0.
        /// </summary>
        public double Padding
        {
            get
            {
                double value = 0;
                PdfCosNumber number = this.CosDictionary[PdfNames.Padding] as PdfCosNumber;

                if (number != null)
                {
                    value = number.Value;
                }

                return value;
            }
            set
            {
                this.CosDictionary[PdfNames.Padding] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Gets or sets the color of the element's text content.
        /// <para>May be null.</para>
        /// </summary>
        public PdfRgbColor Color
        {
            get
            {
                PdfRgbColor color = null;
                PdfCosArray array = this.CosDictionary[PdfNames.Color] as PdfCosArray;

                if (array != null)
                {
                    if (array.Length == 3)
                    {
                        double[] rgbComponents = array.ExtractXmlFile();
                        color = new PdfRgbColor((byte)(255 * rgbComponents[0] + 0.5), (byte)(255 * rgbComponents[1] + 0.5), (byte)(255 * rgbComponents[2] + 0.5));
                    }
                }

                return color;
            }
            set
            {
                this.CosDictionary[PdfNames.Color] = value == null ? null : new PdfCosArray(value.BatchBuildEmulator);
            }
        }

        /// <summary>
        /// Gets or sets paragraph space before. Default value: 0.
        /// </summary>
        public double SpaceBefore
        {
            get
            {
                double value = 0;
                PdfCosNumber number = this.CosDictionary[PdfNames.SpaceBefore] as PdfCosNumber;

                if (number != null)
                {
                    value = number.Value;
                }

                return value;
            }
            set
            {
                this.CosDictionary[PdfNames.SpaceBefore] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Gets or sets paragraph space after.
        /// </summary>
        public double SpaceAfter
        {
            get
            {
                double value = 0;
                PdfCosNumber number = this.CosDictionary[PdfNames.SpaceAfter] as PdfCosNumber;

                if (number != null)
                {
                    value = number.Value;
                }

                return value;
            }
            set
            {
                this.CosDictionary[PdfNames.SpaceAfter] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Gets or sets the start indent of the content rectangle. Default value: 0.
        /// </summary>
        public double StartIndent
        {
            get
            {
                double value = 0;
                PdfCosNumber number = this.CosDictionary[PdfNames.StartIndent] as PdfCosNumber;

                if (number != null)
                {
                    value = number.Value;
                }

                return value;
            }
            set
            {
                this.CosDictionary[PdfNames.StartIndent] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Gets or sets the end indent of the content rectangle. Default value: 0.
        /// </summary>
        public double EndIndent
        {
            get
            {
                double value = 0;
                PdfCosNumber number = this.CosDictionary[PdfNames.EndIndent] as PdfCosNumber;

                if (number != null)
                {
                    value = number.Value;
                }

                return value;
            }
            set
            {
                this.CosDictionary[PdfNames.EndIndent] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Gets or sets the start indent of the (initial) line box of a paragraph. Default value: 0.
        /// </summary>
        public double TextIndent
        {
            get
            {
                double value = 0;
                PdfCosNumber number = this.CosDictionary[PdfNames.TextIndent] as PdfCosNumber;

                if (number != null)
                {
                    value = number.Value;
                }

                return value;
            }
            set
            {
                this.CosDictionary[PdfNames.TextIndent] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Controls the alignment of the content rectangle of the line box during the block progression
        /// direction phase. Default value: <see cref="PdfStandardLayoutTextAlign.Start"/>.
        /// </summary>
        public PdfStandardLayoutTextAlign TextAlign
        {
            get
            {
                return this.CosDictionary.GetKeyValueAsString(PdfNames.TextAlign, "").IncreaseDrive<PdfStandardLayoutTextAlign>(PdfStandardLayoutTextAlign.Start);
            }
            set
            {
                this.CosDictionary[PdfNames.TextAlign] = new PdfCosName("/" + value.ToString());
            }
        }

        /// <summary>
        /// Gets or sets the bonding box of the object.
        /// <para>May be null.</para>
        /// </summary>
        public PdfStandardRectangle BoundingBox
        {
            get
            {
                PdfStandardRectangle rectangle = null;
                PdfCosArray array = this.CosDictionary[PdfNames.BBox] as PdfCosArray;

                if (array != null)
                {
                    // Only a four-number array is accepted as a rectangle; any other shape gives
                    // null.
                    if (array.Length == 4)
                    {
                        array.ExtractXmlFile();
                        rectangle = new PdfStandardRectangle(array.ExtractXmlFile());
                    }
                }

                return rectangle;
            }
            set
            {
                // Assigning null removes the BBox entry.
                this.CosDictionary[PdfNames.BBox] = value == null ? null : value.CosArray;
            }
        }

        /// <summary>
        /// Gets or sets the width of the element's allocation rectangle. 
        /// <para>If value is positive, sets the width allocated for the element. Default value: -1.</para>
        /// <para>If the width value is negative, the content width is used as the allocation width.</para>
        /// </summary>
        public double Width
        {
            get
            {
                // -1 is the default meaning no explicit width is stored.
                double value = -1;
                PdfCosNumber number = this.CosDictionary[PdfNames.Width] as PdfCosNumber;

                if (number != null)
                {
                    value = number.Value;
                }

                return value;
            }
            set
            {
                // A negative width is stored as the Auto name rather than a number; because the
                // getter reads only numbers, reading back gives the default -1, not the value that
                // was set. Example: setting -5 stores Auto and reading returns -1.
                if (value < 0)
                {
                    this.CosDictionary[PdfNames.Width] = new PdfCosName("/Auto");
                }
                else
                {
                    this.CosDictionary[PdfNames.Width] = new PdfCosNumber(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the height of the element's allocation rectangle. 
        /// <para>If value is positive, sets the height allocated for the element. Default value: -1.</para>
        /// <para>If the height value is negative, the content height is used as the allocation height.</para>
        /// </summary>
        public double Height
        {
            get
            {
                double value = -1;
                PdfCosNumber number = this.CosDictionary[PdfNames.Height] as PdfCosNumber;

                if (number != null)
                {
                    value = number.Value;
                }

                return value;
            }
            set
            {
                // Same rule as Width: a negative height becomes the Auto name and reads back as -1
                // whatever negative value was set.
                if (value < 0)
                {
                    this.CosDictionary[PdfNames.Height] = new PdfCosName("/Auto");
                }
                else
                {
                    this.CosDictionary[PdfNames.Height] = new PdfCosNumber(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the alignment of the element's allocation rectangle in the block
        /// progression direction. Default value: <see cref="PdfStandardLayoutBlockAlign.Before"/>.
        /// </summary>
        public PdfStandardLayoutBlockAlign BlockAlign
        {
            get
            {
                return this.CosDictionary.GetKeyValueAsString(PdfNames.BlockAlign, "").IncreaseDrive<PdfStandardLayoutBlockAlign>(PdfStandardLayoutBlockAlign.Before);
            }
            set
            {
                this.CosDictionary[PdfNames.BlockAlign] = new PdfCosName("/" + value.ToString());
            }
        }

        /// <summary>
        /// Gets or sets an alignment of the element's allocation rectangle in the inline
        /// progression direction. Default value: <see cref="PdfStandardLayoutInlineAlign.Start"/>.
        /// </summary>
        public PdfStandardLayoutInlineAlign InlineAlign
        {
            get
            {
                return this.CosDictionary.GetKeyValueAsString(PdfNames.InlineAlign, "").IncreaseDrive<PdfStandardLayoutInlineAlign>(PdfStandardLayoutInlineAlign.Start);
            }
            set
            {
                this.CosDictionary[PdfNames.InlineAlign] = new PdfCosName("/" + value.ToString());
            }
        }

        /// <summary>
        /// Gets or sets the style for the specified borders within a <see cref="PdfTableLayoutAttribute"/> element. Default value: None.
        /// </summary>
        public PdfStandardLayoutBorderStyle TableCellBorderStyle
        {
            get
            {
                return this.CosDictionary.GetKeyValueAsString(PdfNames.TBorderStyle, "").IncreaseDrive<PdfStandardLayoutBorderStyle>(PdfStandardLayoutBorderStyle.None);
            }
            set
            {
                this.CosDictionary[PdfNames.TBorderStyle] = new PdfCosName("/" + value.ToString());
            }
        }

        /// <summary>
        /// Gets or sets the padding in points for the specified borders within a <see cref="PdfTableLayoutAttribute"/> element. Default value: 0.
        /// </summary>
        public double TableCellPadding
        {
            get
            {
                double value = 0;
                PdfCosNumber number = this.CosDictionary[PdfNames.TPadding] as PdfCosNumber;

                if (number != null)
                {
                    value = number.Value;
                }

                return value;
            }
            set
            {
                this.CosDictionary[PdfNames.TPadding] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Gets or sets the baseline shift for text and line layout tasks in points. 
        /// <para>Positive values indicate when text is shifted up and negative - when shifted down. Default value: 0.</para>
        /// </summary>
        public double BaselineShift
        {
            get
            {
                double value = 0;
                PdfCosNumber number = this.CosDictionary[PdfNames.BaselineShift] as PdfCosNumber;

                if (number != null)
                {
                    value = number.Value;
                }

                return value;
            }
            set
            {
                this.CosDictionary[PdfNames.BaselineShift] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Gets or sets the line height consisting of source string and number 
        /// specifying the height in points. Default value: <see langword="-1"/>.
        /// <para>If value is less than or equal to <see langword="-2"/> <see langword="Normal"/> is the source string. If the value 
        /// is greater than <see langword="-2"/> and less than or equal to <see langword="0"/> <see langword="Auto"/> is the source string.</para>
        /// </summary>
        public double LineHeight
        {
            get
            {
                // -1 is returned when no numeric line height is stored, including when the Normal
                // or Auto name is present.
                double value = -1;
                PdfCosNumber number = this.CosDictionary[PdfNames.LineHeight] as PdfCosNumber;

                if (number != null)
                {
                    value = number.Value;
                }

                return value;
            }
            set
            {
                // Values at or below -2 are written as the Normal name and values from just above
                // -2 up to 0 as the Auto name, so neither range round-trips: the getter reads only
                // numbers and returns -1 for either name. Example: setting -3 stores Normal and
                // reading gives -1.
                if (value <= -2)
                {
                    this.CosDictionary[PdfNames.LineHeight] = new PdfCosName("/Normal");
                }
                else if (value <= 0)
                {
                    this.CosDictionary[PdfNames.LineHeight] = new PdfCosName("/Auto");
                }
                else
                {
                    this.CosDictionary[PdfNames.LineHeight] = new PdfCosNumber(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the text position for text and line layout tasks. Default value: Normal.
        /// </summary>
        public PdfStandardLayoutTextPosition TextPosition
        {
            get
            {
                // Only Sub and Sup are recognized; Normal and any other name read as Normal.
                switch (this.CosDictionary.GetKeyValueAsString(PdfNames.TextPosition, ""))
                {
                    case "/Sub":
                        return PdfStandardLayoutTextPosition.Subscript;
                    case "/Sup":
                        return PdfStandardLayoutTextPosition.Superscript;
                    default:
                        return PdfStandardLayoutTextPosition.Normal;
                }
            }
            set
            {
                // An unlisted enum value is written as Normal.
                string stringValue = "/Normal";

                switch (value)
                {
                    case PdfStandardLayoutTextPosition.Normal:
                        stringValue = "/Normal";
                        break;
                    case PdfStandardLayoutTextPosition.Subscript:
                        stringValue = "/Sub";
                        break;
                    case PdfStandardLayoutTextPosition.Superscript:
                        stringValue = "/Sup";
                        break;
                }

                this.CosDictionary[PdfNames.TextPosition] = new PdfCosName(stringValue);
            }
        }

        /// <summary>
        /// Gets or sets the color of the text decoration line.
        /// <para>May be null.</para>
        /// </summary>
        public PdfRgbColor TextDecorationColor
        {
            get
            {
                PdfRgbColor color = null;
                PdfCosArray array = this.CosDictionary[PdfNames.TextDecorationColor] as PdfCosArray;

                if (array != null)
                {
                    if (array.Length == 3)
                    {
                        double[] rgbComponents = array.ExtractXmlFile();
                        color = new PdfRgbColor((byte)(255 * rgbComponents[0] + 0.5), (byte)(255 * rgbComponents[1] + 0.5), (byte)(255 * rgbComponents[2] + 0.5));
                    }
                }

                return color;
            }
            set
            {
                this.CosDictionary[PdfNames.TextDecorationColor] = value == null ? null : new PdfCosArray(value.BatchBuildEmulator);
            }
        }

        /// <summary>
        /// Gets or sets the thickness of the text decoration line in points. 
        /// <para>Negative values are stored as 0. Default value: <see langword="0"/>.</para>
        /// </summary>
        public double TextDecorationThickness
        {
            get
            {
                double value = 0;
                PdfCosNumber number = this.CosDictionary[PdfNames.TextDecorationThickness] as PdfCosNumber;

                if (number != null)
                {
                    value = number.Value;
                }

                return value;
            }
            set
            {
                // Negative thickness is clamped to 0 before storing, so it reads back as 0.
                if (value < 0)
                {
                    value = 0;
                }

                this.CosDictionary[PdfNames.TextDecorationThickness] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Gets or sets the type of text decoration line. Default value: None.
        /// </summary>
        public PdfStandardLayoutTextDecorationType TextDecorationType
        {
            get
            {
                return this.CosDictionary.GetKeyValueAsString(PdfNames.TextDecorationType, "").IncreaseDrive<PdfStandardLayoutTextDecorationType>(PdfStandardLayoutTextDecorationType.None);
            }
            set
            {
                this.CosDictionary[PdfNames.TextDecorationType] = new PdfCosName("/" + value.ToString());
            }
        }

        /// <summary>
        /// Gets or sets the alignment of a run of text over the length of the character box of the text being 
        /// decorated. Default value: <see cref="PdfStandardLayoutRubyAlign.Distribute"/>.
        /// </summary>
        public PdfStandardLayoutRubyAlign RubyAlign
        {
            get
            {
                return this.CosDictionary.GetKeyValueAsString(PdfNames.RubyAlign, "").IncreaseDrive<PdfStandardLayoutRubyAlign>(PdfStandardLayoutRubyAlign.Distribute);
            }
            set
            {
                this.CosDictionary[PdfNames.RubyAlign] = new PdfCosName("/" + value.ToString());
            }
        }

        /// <summary>
        /// Gets or sets the ruby placement relative to the block text direction.
        /// </summary>
        public PdfStandardLayoutRubyPosition RubyPosition
        {
            get
            {
                return this.CosDictionary.GetKeyValueAsString(PdfNames.RubyPosition, "").IncreaseDrive<PdfStandardLayoutRubyPosition>(PdfStandardLayoutRubyPosition.Before);
            }
            set
            {
                this.CosDictionary[PdfNames.RubyPosition] = new PdfCosName("/" + value.ToString());
            }
        }

        /// <summary>
        /// Orientation of glyphs having a horizontal principal direction, when they are rendered in a
        /// vertical progression of inline, in degrees. Possible values are multiples of 90 degrees.
        /// Negative number means that <see langword="Auto"/> should apply.
        /// </summary>
        public int GlyphOrientationVertical
        {
            get
            {
                int value = -1;
                PdfCosNumber number = this.CosDictionary[PdfNames.GlyphOrientationVertical] as PdfCosNumber;

                if (number != null)
                {
                    // A fractional stored number is truncated toward zero by the cast, so 90.7
                    // reads as 90.
                    value = (int)number.Value;
                }

                return value;
            }
            set
            {
                // A negative orientation is stored as the Auto name, which the getter does not
                // read as a number, so it comes back as -1.
                if (value < 0)
                {
                    this.CosDictionary[PdfNames.GlyphOrientationVertical] = new PdfCosName("/Auto");
                }
                else
                {
                    this.CosDictionary[PdfNames.GlyphOrientationVertical] = new PdfCosNumber(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the number of columns. The value of this entry shall be inherited. Default value: 1.
        /// </summary>
        public int ColumnCount
        {
            get
            {
                int value = 1;
                PdfCosNumber number = this.CosDictionary[PdfNames.ColumnCount] as PdfCosNumber;

                if (number != null)
                {
                    // The cast truncates any fractional count, so 2.9 reads as 2.
                    value = (int)number.Value;
                }

                return value;
            }
            set
            {
                // A count below 1 removes the entry, so reading it back yields the default 1.
                // Example: setting 0 stores nothing and ColumnCount returns 1.
                this.CosDictionary[PdfNames.ColumnCount] = value < 1 ? null : new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Gets or sets the gap between columns. Default value: 1.
        /// </summary>
        public double ColumnGap
        {
            get
            {
                // The gap defaults to 1 when absent, not 0.
                double value = 1;
                PdfCosNumber number = this.CosDictionary[PdfNames.ColumnGap] as PdfCosNumber;

                if (number != null)
                {
                    value = number.Value;
                }

                return value;
            }
            set
            {
                this.CosDictionary[PdfNames.ColumnGap] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// Gets or sets the relative width of each column. If value contains <see cref="double"/> values then the number of these values shall be equal to the value of  <see cref="ColumnCount"/>.
        /// <para>May be null.</para>
        /// </summary>
        public double[] ColumnWidths
        {
            get
            {
                double[] value = null;
                // ColumnWidths may be stored either as one number applying to every column or as
                // an array, so both forms are tried; a single number is returned as a one-element
                // array.
                PdfCosNumber number = this.CosDictionary[PdfNames.ColumnWidths] as PdfCosNumber;

                if (number != null)
                {
                    value = new double[] { number.Value };
                }
                else
                {
                    PdfCosArray array = this.CosDictionary[PdfNames.ColumnWidths] as PdfCosArray;
                    if (array != null)
                    {
                        value = array.ExtractXmlFile();
                    }
                }

                return value;
            }
            set
            {
                // Null and empty both remove the entry; a single width is written as a plain
                // number and longer arrays as an array, matching the two forms the getter accepts.
                if (value == null || value.Length == 0)
                {
                    this.CosDictionary[PdfNames.ColumnWidths] = null;
                }
                else if (value.Length == 1)
                {
                    this.CosDictionary[PdfNames.ColumnWidths] = new PdfCosNumber(value[0]);
                }
                else
                {
                    this.CosDictionary[PdfNames.ColumnWidths] = new PdfCosArray(value);
                }
            }
        }
    }
}
