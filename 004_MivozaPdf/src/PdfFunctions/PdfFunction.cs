/*
 * Base class for PDF function objects that keep their state in a COS dictionary, RemoveIcon, and
 * read Domain and Range from it on each access. DisposePane and SearchBuilder give the input and
 * output counts as half the lengths of Domain and Range. CreateFromCosFunction picks the subclass
 * from /FunctionType, and subclasses override Calculate to evaluate the function.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.PdfFunctions
{
    public abstract class PdfFunction
    {
        private PdfCosDictionary handler;

        /// <summary>
        /// Keeps a reference to the given dictionary, so edits made through this object change that
        /// dictionary.
        /// </summary>
        internal PdfFunction(PdfCosDictionary handler)
        {
            this.handler = handler;
        }

        public PdfFunction()
        {
            handler = new PdfCosDictionaryContainer();
        }

        internal PdfCosDictionary RemoveIcon
        {
            get { return handler; }
            set { handler = value; }
        }

        /// <summary>
        /// Domain holds a min and a max per input, so [0, 1, 0, 1] gives 2 inputs; no Domain gives
        /// 0.
        /// </summary>
        internal int DisposePane
        {
            get
            {
                if (Domain == null)
                    return 0;
                return Domain.Length / 2;
            }
        }

        /// <summary>
        /// Range pairs give the output count, so eight values give 4. Without Range the base
        /// returns 0, and subclasses may supply another count.
        /// </summary>
        internal virtual int SearchBuilder
        {
            get
            {
                if (Range == null)
                    return 0;
                return Range.Length / 2;
            }
        }

        public double[] Domain
        {
            get
            {
                double[] numArray = null;
                if (RemoveIcon[PdfNames.Domain] is PdfCosArray pdfCosArray)
                    numArray = pdfCosArray.ExtractXmlFile();
                return numArray;
            }

            set
            {
                // Domain is required, so null is rejected, while Range may be cleared by setting
                // null.
                if (value == null)
                    throw new ArgumentNullException("Domain");
                RemoveIcon[PdfNames.Domain] = new PdfCosArray(value);
            }
        }

        public double[] Range
        {
            get
            {
                double[] numArray = null;
                if (RemoveIcon[PdfNames.Range] is PdfCosArray pdfCosArray)
                    numArray = pdfCosArray.ExtractXmlFile();
                return numArray;
            }

            set
            {
                if (value != null)
                    RemoveIcon[PdfNames.Range] = new PdfCosArray(value);
                else
                    RemoveIcon[PdfNames.Range] = null;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public static PdfFunction CreateFromCosFunction(PdfCosDictionary cosFunction)
        {
            PdfFunction pdfFunction = null;
            // A missing /FunctionType reads as -1. That value, and any type other than 0, 2, 3 or
            // 4, returns null, so callers must handle null.
            switch (cosFunction.AttachControl("/FunctionType", -1))
            {
                case 0:
                    pdfFunction = new PdfSampleFunction(cosFunction);
                    break;
                case 2:
                    pdfFunction = new PdfExponentialFunction(cosFunction);
                    break;
                case 3:
                    pdfFunction = new PdfStitchingFunction(cosFunction);
                    break;
                case 4:
                    pdfFunction = new PdfPostScriptFunction(cosFunction);
                    break;
            }

            return pdfFunction;
        }

        internal virtual void SplitMenu(PdfColorSpace handler)
        {
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public virtual double[] Calculate(double[] input)
        {
            return null;
        }
    }
}
