/*
 * Represents a PDF exponential interpolation function (FunctionType 2) stored in a COS dictionary.
 * C0, C1, Exponent and the inherited Domain and Range are read from and written to that dictionary
 * on each access. Calculate clamps the first input, raises it to the exponent, interpolates each
 * output between C0 and C1, and clamps the result to Range.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.PdfFunctions
{
    public class PdfExponentialFunction : PdfFunction
    {
        /// <summary>
        /// Wraps an existing dictionary as it is, without setting FunctionType.
        /// </summary>
        internal PdfExponentialFunction(PdfCosDictionary handler)
            : base(handler)
        {
        }
        
        public PdfExponentialFunction() 
        {
            RemoveIcon[PdfNames.FunctionType] = new PdfCosNumber(2.0);
        }
        
        /// <summary>
        /// Builds one input over [0, 1], four outputs each in [0, 1], an exponent of 1 and a C0 of
        /// four zeros. C1 is not set.
        /// </summary>
        internal PdfExponentialFunction(bool handler)
            : this()
        {
            Domain = new double[2]
            {
                0.0,
                1.0
            };

            Range = new double[8]
            {
                0.0,
                1.0,
                0.0,
                1.0,
                0.0,
                1.0,
                0.0,
                1.0
            };

            Exponent = 1.0;
            C0 = new double[4];
            RemoveIcon[PdfNames.FunctionType] = new PdfCosNumber(2.0);
        }
        
        /// <summary>
        /// The integer exponent is stored as a number. Domain is not set here and must be set
        /// before Calculate, which reads its first two entries.
        /// </summary>
        public PdfExponentialFunction(double[] c0, double[] c1, int exponent)
        {
            C0 = c0;
            C1 = c1;
            Exponent = exponent;
            RemoveIcon[PdfNames.FunctionType] = new PdfCosNumber(2.0);
        }

        public double[] C0
        {
            get
            {
                double[] numArray = null;
                if (RemoveIcon[PdfNames.C0] is PdfCosArray pdfCosArray)
                    numArray = pdfCosArray.ExtractXmlFile();
                
                return numArray;
            }
            set
            {
                // Setting null stores null under C0. The getter then returns null, and Calculate
                // uses zeros instead.
                if (value != null)
                    RemoveIcon[PdfNames.C0] = new PdfCosArray(value);
                else
                    RemoveIcon[PdfNames.C0] = null;
            }
        }

        public double[] C1
        {
            get
            {
                double[] numArray = null;
                if (RemoveIcon[PdfNames.C1] is PdfCosArray pdfCosArray)
                    numArray = pdfCosArray.ExtractXmlFile();
                
                return numArray;
            }
            set
            {
                if (value != null)
                    RemoveIcon[PdfNames.C1] = new PdfCosArray(value);
                else
                    RemoveIcon[PdfNames.C1] = null;
            }
        }

        public double Exponent
        {
            // A missing /N reads as 0.0. Since any value raised to the power 0 is 1, every output
            // then equals C1.
            get => RemoveIcon.OpenMemory("/N", 0.0);
            set => RemoveIcon[PdfNames.N] = new PdfCosNumber(value);
        }

        /// <summary>
        /// Prefers the Range-based count from the base class. Without Range it uses the length of
        /// C0, then of C1, and 1 if neither exists. For example, no Range and a three-entry C0 give
        /// 3.
        /// </summary>
        internal override int SearchBuilder
        {
            get
            {
                var num = base.SearchBuilder;
                if (num == 0)
                {
                    var c0 = C0;
                    if (c0 != null)
                        num = c0.Length;
                    else if (C1 != null)
                        num = C1.Length;
                    else
                        num = 1;
                }

                return num;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override double[] Calculate(double[] input)
        {
            var searchBuilder = SearchBuilder;
            var numArray1 = C0;
            // A missing coefficient array becomes zeros of the output length.
            if (numArray1 == null)
                numArray1 = new double[searchBuilder];
            var numArray2 = C1;
            if (numArray2 == null)
                numArray2 = new double[searchBuilder];
            var range = Range;

            // Without Range, each output is clamped to [0, 1].
            if (range == null)
            {
                range = new double[2 * searchBuilder];
                for (var index = 0; index < range.Length; index += 2)
                {
                    range[index] = 0.0;
                    range[index + 1] = 1.0;
                }
            }

            var domain = Domain;
            var exponent = Exponent;
            // Only input[0] is used, and it is clamped to Domain[0]..Domain[1] before Math.Pow.
            // With Domain [0, 1], exponent 2, C0 [0] and C1 [1], input 0.5 gives 0.25, while input
            // 1.5 is clamped to 1 and gives 1.
            var num = System.Math.Pow(input[0] > domain[1] ? domain[1] : (input[0] < domain[0] ? domain[0] : input[0]),
                exponent);
            var numArray3 = new double[searchBuilder];
            for (var index = 0; index < searchBuilder; ++index)
            {
                numArray3[index] = numArray1[index] + num * (numArray2[index] - numArray1[index]);
                // Clamps output j to the range Range[2j]..Range[2j+1].
                numArray3[index] = numArray3[index] > range[2 * index + 1]
                    ? range[2 * index + 1]
                    : (numArray3[index] < range[2 * index] ? range[2 * index] : numArray3[index]);
            }

            return numArray3;
        }
    }
}
