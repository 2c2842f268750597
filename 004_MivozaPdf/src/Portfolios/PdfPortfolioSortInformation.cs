/*
 * Wraps a collection sort dictionary (/Type /CollectionSort) and converts its /S and /A entries to
 * and from .NET arrays. Either entry may hold a single value or an array; the getters turn a
 * single value into a one-element array, and the setters write arrays. Sort field names are stored
 * as cos names with a leading slash and exposed without it.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Portfolios
{
    /// <summary>
    /// Specifies portfolio sort information.
    /// </summary>
    public class PdfPortfolioSortInformation
    {
        PdfCosDictionary handler;

        /// <summary>
        /// Initializes a new instance of the PdfPortfolioSortInformation class.
        /// </summary>
        public PdfPortfolioSortInformation()
        {
            this.handler = new PdfCosDictionary();
            this.handler[PdfNames.Type] = PdfNames.CollectionSort;
        }

        internal PdfPortfolioSortInformation(PdfCosDictionary handler)
        {
            this.handler = handler;
        }

        internal PdfCosDictionary CheckActivator
        {
            get
            {
                return this.handler;
            }
        }

        /// <summary>
        /// Gets or sets boolean array where true value indicates ascending sorting of the fields specified in the SortFields property.
        /// </summary>
        public bool[] Ascending
        {
            get
            {
                bool[] result = null;
                // A lone /A boolean, for example false, is read as the one-element array {false};
                // with no /A at all the result is null.
                var a = this.handler[PdfNames.A] as PdfCosArray;
                if (a == null)
                {
                    var b = this.handler[PdfNames.A] as PdfCosBoolean;
                    if (b != null)
                    {
                        a = new PdfCosArray();
                        a.Add(b);
                    }
                }

                if (a != null)
                {
                    result = new bool[a.Length];
                    for (int i = 0; i < result.Length; i++)
                    {
                        // An element that is not a boolean counts as ascending, so /A [false 5]
                        // reads as {false, true}.
                        var ao = a[i] as PdfCosBoolean;
                        if (ao != null)
                        {
                            result[i] = ao.Value;
                        }
                        else
                        {
                            result[i] = true;
                        }
                    }
                }

                return result;
            }
            set
            {
                // Null or an empty array clears /A by assigning null, unlike SortFields, which
                // rejects such values.
                if (value == null || value.Length == 0)
                {
                    this.handler[PdfNames.A] = null;
                    return;
                }

                var array = new PdfCosArray();
                for (int i = 0; i < value.Length; i++)
                {
                    array.Add(new PdfCosBoolean(value[i]));
                }

                this.handler[PdfNames.A] = array;
            }
        }

        /// <summary>
        /// Gets or sets string array of field names for the fields to use in sorting.
        /// </summary>
        public string[] SortFields
        {
            get
            {
                string[] result = null;
                // A single /S name is read as a one-element array; with no /S the result is null.
                var pdfCosArray = this.handler[PdfNames.S] as PdfCosArray;
                if (pdfCosArray == null)
                {
                    var pdfCosName = this.handler[PdfNames.S] as PdfCosName;
                    if (pdfCosName != null)
                    {
                        pdfCosArray = new PdfCosArray();
                        pdfCosArray.Add(pdfCosName);
                    }
                }

                if (pdfCosArray != null)
                {
                    result = new string[pdfCosArray.Length];
                    for (int i = 0; i < result.Length; i++)
                    {
                        var stringValue = pdfCosArray.GetElementAsString(i);
                        // The slash of each name is dropped before OutlineResolver.SplitMenu
                        // processes the rest.
                        if (stringValue.StartsWith("/"))
                        {
                            stringValue = stringValue.Substring(1);
                        }

                        stringValue = OutlineResolver.SplitMenu(stringValue);
                        result[i] = stringValue;
                    }
                }

                return result;
            }
            set
            {
                // Sorting needs at least one field, so null or empty input throws instead of
                // clearing /S.
                if (value == null || value.Length == 0)
                {
                    throw new ArgumentNullException("SortFields", "SortFields property cannot be null or empty.");
                }

                var array = new PdfCosArray();
                for (int i = 0; i < value.Length; i++)
                {
                    // Each field is passed through OutlineResolver.SearchBuilder and then prefixed
                    // with a slash, the reverse order of the getter's steps.
                    var name = "/" + OutlineResolver.SearchBuilder(value[i]);
                    array.Add(new PdfCosName(name));
                }

                this.handler[PdfNames.S] = array;
            }
        }
    }
}
