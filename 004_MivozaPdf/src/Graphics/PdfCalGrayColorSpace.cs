/*
 * Wraps a calibrated gray color space stored as a two-entry array: the /CalGray name followed by a
 * parameter dictionary. WhitePoint, BlackPoint and Gamma read and write CosArray[1] directly.
 * Colors in this space have one component. ConvertToRgb and SelectMenuItem turn a component in 0
 * to 1 into a table index and take their output from grayRgbTable, while CopyResource rebuilds a
 * PdfCalGrayColor from a value array.
 */
using System.ComponentModel;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
    public class PdfCalGrayColorSpace : PdfColorSpace
    {
        /// <summary>
        /// Adopts an existing array as is and sets no defaults, so WhitePoint and Gamma come only
        /// from what that array's dictionary holds.
        /// </summary>
        internal PdfCalGrayColorSpace(PdfCosArray cosArray) : base(cosArray)
        {
            type = PdfColorSpaceType.CalGray;
        }
        public PdfCalGrayColorSpace() : base(new PdfCosArray())
        {
            // The name and dictionary must be added before WhitePoint and Gamma are set, because
            // both setters cast CosArray[1] to a dictionary and write into it.
            CosArray.Add(PdfNames.CalGray);
            CosArray.Add(new PdfCosDictionary());

            WhitePoint = new double[]
            {
                0.9505, 1, 1.089
            };
            Gamma = 1;

            type = PdfColorSpaceType.CalGray;
        }

        #region Private Static Members

        #region calGrayConverter

        /// <summary>
        /// Table of 256 packed 32-bit entries, indexed by a gray level rounded to 0 through 255;
        /// the conversion methods take bits 16 to 23, 8 to 15 and 0 to 7 of an entry as red, green
        /// and blue.
        /// </summary>
        private static uint[] grayRgbTable = new uint[]
        {
            0xff000000, 0xff0d0d0d, 0xff161616, 0xff1c1c1c, 0xff222222, 0xff262626, 0xff2a2a2a, 0xff2e2e2e, 0xff323232, 0xff353535,
            0xff383838, 0xff3b3b3b, 0xff3d3d3d, 0xff404040, 0xff424242, 0xff454545, 0xff474747, 0xff494949, 0xff4b4b4b, 0xff4d4d4d,
            0xff4f4f4f, 0xff515151, 0xff535353, 0xff555555, 0xff565656, 0xff585858, 0xff5a5a5a, 0xff5c5c5c, 0xff5d5d5d, 0xff5f5f5f,
            0xff606060, 0xff626262, 0xff636363, 0xff656565, 0xff666666, 0xff686868, 0xff696969, 0xff6a6a6a, 0xff6c6c6c, 0xff6d6d6d,
            0xff6e6e6e, 0xff707070, 0xff717171, 0xff727272, 0xff737373, 0xff757575, 0xff767676, 0xff777777, 0xff787878, 0xff797979,
            0xff7a7a7a, 0xff7c7c7c, 0xff7d7d7d, 0xff7e7e7e, 0xff7f7f7f, 0xff808080, 0xff818181, 0xff828282, 0xff838383, 0xff848484,
            0xff858585, 0xff868686, 0xff878787, 0xff888888, 0xff898989, 0xff8a8a8a, 0xff8b8b8b, 0xff8c8c8c, 0xff8d8d8d, 0xff8e8e8e,
            0xff8f8f8f, 0xff909090, 0xff919191, 0xff929292, 0xff939393, 0xff949494, 0xff949494, 0xff959595, 0xff969696, 0xff979797,
            0xff989898, 0xff999999, 0xff9a9a9a, 0xff9b9b9b, 0xff9b9b9b, 0xff9c9c9c, 0xff9d9d9d, 0xff9e9e9e, 0xff9f9f9f, 0xff9f9f9f,
            0xffa0a0a0, 0xffa1a1a1, 0xffa2a2a2, 0xffa3a3a3, 0xffa3a3a3, 0xffa4a4a4, 0xffa5a5a5, 0xffa6a6a6, 0xffa7a7a7, 0xffa7a7a7,
            0xffa8a8a8, 0xffa9a9a9, 0xffaaaaaa, 0xffaaaaaa, 0xffababab, 0xffacacac, 0xffadadad, 0xffadadad, 0xffaeaeae, 0xffafafaf,
            0xffafafaf, 0xffb0b0b0, 0xffb1b1b1, 0xffb2b2b2, 0xffb2b2b2, 0xffb3b3b3, 0xffb4b4b4, 0xffb4b4b4, 0xffb5b5b5, 0xffb6b6b6,
            0xffb6b6b6, 0xffb7b7b7, 0xffb8b8b8, 0xffb9b9b9, 0xffb9b9b9, 0xffbababa, 0xffbbbbbb, 0xffbbbbbb, 0xffbcbcbc, 0xffbdbdbd,
            0xffbdbdbd, 0xffbebebe, 0xffbebebe, 0xffbfbfbf, 0xffc0c0c0, 0xffc0c0c0, 0xffc1c1c1, 0xffc2c2c2, 0xffc2c2c2, 0xffc3c3c3,
            0xffc4c4c4, 0xffc4c4c4, 0xffc5c5c5, 0xffc5c5c5, 0xffc6c6c6, 0xffc7c7c7, 0xffc7c7c7, 0xffc8c8c8, 0xffc8c8c8, 0xffc9c9c9,
            0xffcacaca, 0xffcacaca, 0xffcbcbcb, 0xffcbcbcb, 0xffcccccc, 0xffcdcdcd, 0xffcdcdcd, 0xffcecece, 0xffcecece, 0xffcfcfcf,
            0xffd0d0d0, 0xffd0d0d0, 0xffd1d1d1, 0xffd1d1d1, 0xffd2d2d2, 0xffd2d2d2, 0xffd3d3d3, 0xffd4d4d4, 0xffd4d4d4, 0xffd5d5d5,
            0xffd5d5d5, 0xffd6d6d6, 0xffd6d6d6, 0xffd7d7d7, 0xffd7d7d7, 0xffd8d8d8, 0xffd8d8d8, 0xffd9d9d9, 0xffdadada, 0xffdadada,
            0xffdbdbdb, 0xffdbdbdb, 0xffdcdcdc, 0xffdcdcdc, 0xffdddddd, 0xffdddddd, 0xffdedede, 0xffdedede, 0xffdfdfdf, 0xffdfdfdf,
            0xffe0e0e0, 0xffe0e0e0, 0xffe1e1e1, 0xffe2e2e2, 0xffe2e2e2, 0xffe3e3e3, 0xffe3e3e3, 0xffe4e4e4, 0xffe4e4e4, 0xffe5e5e5,
            0xffe5e5e5, 0xffe6e6e6, 0xffe6e6e6, 0xffe7e7e7, 0xffe7e7e7, 0xffe8e8e8, 0xffe8e8e8, 0xffe9e9e9, 0xffe9e9e9, 0xffeaeaea,
            0xffeaeaea, 0xffebebeb, 0xffebebeb, 0xffececec, 0xffececec, 0xffededed, 0xffededed, 0xffeeeeee, 0xffeeeeee, 0xffeeeeee,
            0xffefefef, 0xffefefef, 0xfff0f0f0, 0xfff0f0f0, 0xfff1f1f1, 0xfff1f1f1, 0xfff2f2f2, 0xfff2f2f2, 0xfff3f3f3, 0xfff3f3f3,
            0xfff4f4f4, 0xfff4f4f4, 0xfff5f5f5, 0xfff5f5f5, 0xfff6f6f6, 0xfff6f6f6, 0xfff6f6f6, 0xfff7f7f7, 0xfff7f7f7, 0xfff8f8f8,
            0xfff8f8f8, 0xfff9f9f9, 0xfff9f9f9, 0xfffafafa, 0xfffafafa, 0xfffbfbfb, 0xfffbfbfb, 0xfffbfbfb, 0xfffcfcfc, 0xfffcfcfc,
            0xfffdfdfd, 0xfffdfdfd, 0xfffefefe, 0xfffefefe, 0xffffffff, 0xffffffff
        };

        #endregion

        #endregion
        /// <summary>
        /// QuoteNode seen as an array; index 0 holds the color space name and index 1 the
        /// dictionary every property below works on.
        /// </summary>
        internal PdfCosArray CosArray
        {
            get
            {
                return QuoteNode as PdfCosArray;
            }
        }
        public double[] WhitePoint
        {
            get
            {
                // Returns null when the dictionary has no WhitePoint entry or the entry is not an
                // array; otherwise the values come from ExtractXmlFile.
                double[] point = null;
                PdfCosArray array = (CosArray[1] as PdfCosDictionary)[PdfNames.WhitePoint] as PdfCosArray;
                if (array != null)
                {
                    point = array.ExtractXmlFile();
                }
                return point;
            }
            set
            {
                // Null is rejected with the same out-of-range exception as a wrong length, so
                // WhitePoint can be replaced but never removed.
                if (value == null || value.Length != 3)
                {
                    throw new System.ArgumentOutOfRangeException("WhitePoint", "WhitePoint array must have 3 elements.");
                }
                (CosArray[1] as PdfCosDictionary)[PdfNames.WhitePoint] = new PdfCosArray(value);
            }
        }
        public double[] BlackPoint
        {
            get
            {
                double[] point = null;
                PdfCosArray array = (CosArray[1] as PdfCosDictionary)[PdfNames.BlackPoint] as PdfCosArray;
                if (array != null)
                {
                    point = array.ExtractXmlFile();
                }
                return point;
            }
            set
            {
                // Unlike WhitePoint, null is accepted: only a non-null array is checked for
                // exactly three elements, and null is then written into the dictionary entry in
                // place of an array.
                if (value != null)
                {
                    if (value.Length != 3)
                    {
                        throw new System.ArgumentOutOfRangeException("BlackPoint", "BlackPoint array must have 3 elements.");
                    }
                }
                PdfCosDictionary obj = CosArray[1] as PdfCosDictionary;
                if (value != null)
                {
                    obj[PdfNames.BlackPoint] = new PdfCosArray(value);
                    return;
                }
                obj[PdfNames.BlackPoint] = null;
            }
        }
        public double Gamma
        {
            get
            {
                // Reads the /Gamma entry through OpenMemory, passing 1 as the second argument; the
                // setter stores the value as a PdfCosNumber under PdfNames.Gamma.
                return (CosArray[1] as PdfCosDictionary).OpenMemory("/Gamma", 1);
            }
            set
            {
                (CosArray[1] as PdfCosDictionary)[PdfNames.Gamma] = new PdfCosNumber(value);
            }
        }
        public override int ColorComponentCount
        {
            get
            {
                return 1;
            }
        }
        /// <summary>
        /// Reports Gray rather than the CalGray type set in the constructors.
        /// </summary>
        internal override PdfColorSpaceType ShowReference
        {
            get
            {
                return PdfColorSpaceType.Gray;
            }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ConvertToRgb(double[] color, int colorOffset, byte[] rgb, int rgbOffset)
        {
            // Rounds the component to the nearest table index and clamps out-of-range input, so
            // the table read below stays in bounds. For example, 0.5 gives 127.5 + 0.5 = 128, and
            // 1.2 gives 306, which is clamped to 255.
            int index = (int)(color[0] * 255.0 + 0.5);
            if (index > 255)
            {
                index = 255;
            }
            if (index < 0)
            {
                index = 0;
            }
            // Splits the packed entry into three bytes written at rgbOffset, rgbOffset + 1 and
            // rgbOffset + 2.
            rgb[rgbOffset] = (byte)((grayRgbTable[index] >> 16) & 255U);
            rgb[rgbOffset + 1] = (byte)((grayRgbTable[index] >> 8) & 255U);
            rgb[rgbOffset + 2] = (byte)(grayRgbTable[index] & 255U);
        }
        internal override void SelectMenuItem(double[] color, int colorOffset, double[] gray, int grayOffset)
        {
            int index = (int)(color[0] * 255.0 + 0.5);
            if (index > 255)
            {
                index = 255;
            }
            if (index < 0)
            {
                index = 0;
            }
            // Averages the entry's three channels with unsigned integer division before scaling to
            // 0 to 1: channels 128, 128 and 129 sum to 385, divide to 128, and give 128 / 255,
            // about 0.502.
            gray[grayOffset] = (((grayRgbTable[index] >> 16 & 255U) + (grayRgbTable[index] >> 8 & 255U) + (grayRgbTable[index] & 255U)) / 3U / 255.0);
        }
        /// <summary>
        /// Builds a color on this same space from values[0]; the Gray setter throws if that value
        /// lies outside 0 to 1.
        /// </summary>
        internal override PdfColor CopyResource(double[] values)
        {
            return new PdfCalGrayColor(this)
            {
                Gray = values[0]
            };
        }
    }
}
