/*
 * Wraps a URI action whose target is the string under /URI; an absent or non-string /URI reads as
 * "".
 */
using System;
using System.Text;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Actions
{
    /// <summary>
    /// PdfUriAction
    /// </summary>
    public class PdfUriAction : PdfAction
    {
        /// <summary>
        /// Initializes new instance of the PdfUriAction.
        /// </summary>
        public PdfUriAction()
        {
            CosAction[PdfNames.S] = PdfNames.URI;
        }

        /// <summary>
        /// Initializes new instance of the PdfUriAction.
        /// </summary>
        /// <param name="uri">URI.</param>
        public PdfUriAction(string uri)
          : this()
        {
            // This goes through the property, so a null uri throws ArgumentNullException here as
            // well.
            this.URI = uri;
        }

        internal PdfUriAction(PdfCosDictionary handler)
          : base(handler)
        { }

        /// <summary>
        /// Gets or sets the URI.
        /// </summary>
        public string URI
        {
            get
            {
                var uri = "";

                PdfCosString uriString = CosAction[PdfNames.URI] as PdfCosString;

                if (uriString != null)
                {
                    // When the string carries raw bytes, they are decoded as UTF-8 instead of
                    // taking Value.
                    if (uriString.BinaryValue != null)
                    {
                        uri = Encoding.UTF8.GetString(uriString.BinaryValue, 0, uriString.BinaryValue.Length);
                    }
                    else
                    {
                        uri = uriString.Value;
                    }
                }

                return uri;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("URI");
                }

                CosAction[PdfNames.URI] = new PdfCosString(value);
            }
        }
    }
}
