/*
 * Wraps a SubmitForm action: the target URL under /F, the field names under /Fields, and options
 * packed into the /Flags integer. Each boolean option except SubmitFields reads one bit of /Flags,
 * and its setter reads the current value, changes only that bit and writes the whole number back.
 * Options can therefore be set in any order without undoing one another. The output format uses
 * three bits (4 for HTML, 32 for XFDF, 256 for PDF), and none of them set means FDF.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Actions
{
    /// <summary>
    /// PdfSubmitFormAction
    /// </summary>
    public class PdfSubmitFormAction : PdfAction
    {
        protected List<string> fields;

        /// <summary>
        /// Initializes new instance of the PdfSubmitFormAction.
        /// </summary>
        public PdfSubmitFormAction()
        {
            CosAction[PdfNames.S] = PdfNames.SubmitForm;
            fields = new List<string>();
            // Sets bit 1, so a new action starts with /Flags equal to 1 once DataFormat has
            // cleared the format bits.
            SubmitFields = false;
            DataFormat = PdfSubmitDataFormat.FDF;
        }

        internal PdfSubmitFormAction(PdfCosDictionary handler)
          : base(handler)
        {
            fields = new List<string>();

            // As in ResetForm, only string entries of /Fields are kept.
            PdfCosArray arr = handler.ExtractTextFile("/Fields", null);

            if (arr != null)
            {
                for (int i = 0; i < arr.Length; i++)
                {
                    PdfCosString name = arr.Join(i) as PdfCosString;

                    if (name != null)
                        fields.Add(name.Value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the url.
        /// </summary>
        public string Url
        {
            get
            {
                string url = "";

                // A /F dictionary supplies its own /F; otherwise /F is read as a direct string on
                // the action.
                PdfCosDictionary f = CosAction[PdfNames.F] as PdfCosDictionary;

                if (f != null)
                {
                    url = f.ExtractRegistry("/F", "");
                }
                else
                {
                    url = CosAction.ExtractRegistry("/F", "");
                }

                return url;
            }
            set
            {
                PdfCosDictionary f = CosAction[PdfNames.F] as PdfCosDictionary;

                // A new dictionary is tagged /FS /URL, which marks its /F as a URL rather than a
                // file path.
                if (f == null)
                {
                    f = new PdfCosDictionary();
                    f[PdfNames.FS] = PdfNames.URL;

                    CosAction[PdfNames.F] = f;
                }

                f[PdfNames.F] = new PdfCosString(value);
            }
        }

        /// <summary>
        /// Gets or sets the data format.
        /// </summary>
        public PdfSubmitDataFormat DataFormat
        {
            get
            {
                PdfSubmitDataFormat df = PdfSubmitDataFormat.FDF;

                int flags = CosAction.AttachControl("/Flags", 0);

                // The bits are checked from the highest down, so when several format bits are set
                // the higher one wins: /Flags 36 (32 + 4) reads as XFDF, and 260 (256 + 4) reads
                // as Pdf.
                if ((flags & 256) == 256)
                {
                    df = PdfSubmitDataFormat.Pdf;
                }
                else if ((flags & 32) == 32)
                {
                    df = PdfSubmitDataFormat.XFDF;
                }
                else if ((flags & 4) == 4)
                {
                    df = PdfSubmitDataFormat.HTML;
                }
                else
                {
                    df = PdfSubmitDataFormat.FDF;
                }

                return df;
            }
            set
            {
                int flags = CosAction.AttachControl("/Flags", 0);

                // Each case sets at most one format bit, clears the other two and leaves every
                // other bit alone. For example, /Flags 5 set to Pdf becomes 5 & ~4 = 1, then 1 |
                // 256 = 257.
                switch (value)
                {
                    case PdfSubmitDataFormat.FDF:
                        flags &= ~4;
                        flags &= ~32;
                        flags &= ~256;
                        break;

                    case PdfSubmitDataFormat.HTML:
                        flags |= 4;
                        flags &= ~32;
                        flags &= ~256;
                        break;

                    case PdfSubmitDataFormat.Pdf:
                        flags &= ~4;
                        flags &= ~32;
                        flags |= 256;
                        break;

                    case PdfSubmitDataFormat.XFDF:
                        flags &= ~4;
                        flags |= 32;
                        flags &= ~256;
                        break;
                }

                CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
            }
        }

        /// <summary>
        /// Gets or sets the fields.
        /// </summary>
        public List<string> Fields
        {
            get
            {
                return fields;
            }
            set
            {
                if (value == null)
                {
                    // Null removes /Fields while the cached list stays unchanged.
                    CosAction[PdfNames.Fields] = null;
                    return;
                }

                fields = value;

                PdfCosArray arr = CosAction[PdfNames.Fields] as PdfCosArray;

                // A non-null list is kept by reference and copied into /Fields only when an array
                // is already there.
                if (arr != null)
                {
                    arr.Clear();

                    for (int i = 0; i < fields.Count; i++)
                    {
                        PdfCosString name = new PdfCosString(fields[i]);
                        arr.Add(name);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the submit fields.
        /// </summary>
        public bool SubmitFields
        {
            get
            {
                // True when bit 1 is clear; an absent /Flags reads as 0 and therefore as true.
                return !((CosAction.AttachControl("/Flags", 0) & 1) == 1);
            }
            set
            {
                int flags = CosAction.AttachControl("/Flags", 0);

                if (value)
                {
                    // The mask 65534 keeps only the bits worth 2 to 32768. Besides clearing bit 1,
                    // it also clears every higher bit: 65537 becomes 0.
                    flags &= 65534;
                }
                else
                {
                    // Setting bit 1 leaves every other flag as it was.
                    flags |= 1;
                }

                CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether fields without a value are included.
        /// </summary>
        public bool IncludeNoValueFields
        {
            get
            {
                // Bit value 2; an absent /Flags reads as false.
                return ((CosAction.AttachControl("/Flags", 0) & 2) == 2);
            }
            set
            {
                int flags = CosAction.AttachControl("/Flags", 0);

                if (value)
                {
                    flags |= 2;
                }
                else
                {
                    flags &= ~2;
                }

                CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
            }
        }

        /// <summary>
        /// Gets or sets the use HTTP get.
        /// </summary>
        public bool UseHttpGet
        {
            get
            {
                return ((CosAction.AttachControl("/Flags", 0) & 8) == 8);
            }
            set
            {
                int flags = CosAction.AttachControl("/Flags", 0);

                if (value)
                {
                    // For example, /Flags 1 with this set to true becomes 1 | 8 = 9.
                    flags |= 8;
                }
                else
                {
                    flags &= ~8;
                }

                CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether submit coordinates.
        /// </summary>
        public bool SubmitCoordinates
        {
            get
            {
                // Bit value 16.
                return ((CosAction.AttachControl("/Flags", 0) & 16) == 16);
            }
            set
            {
                int flags = CosAction.AttachControl("/Flags", 0);

                if (value)
                {
                    flags |= 16;
                }
                else
                {
                    flags &= ~16;
                }

                CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether incremental saves are included.
        /// </summary>
        public bool IncludeAppendSaves
        {
            get
            {
                // Bit value 64.
                return (CosAction.AttachControl("/Flags", 0) & 64) == 64;
            }
            set
            {
                int flags = CosAction.AttachControl("/Flags", 0);

                if (value)
                {
                    flags |= 64;
                }
                else
                {
                    flags &= ~64;
                }

                CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether include annotations.
        /// </summary>
        public bool IncludeAnnotations
        {
            get
            {
                // Bit value 128.
                return ((CosAction.AttachControl("/Flags", 0) & 128) == 128);
            }
            set
            {
                int flags = CosAction.AttachControl("/Flags", 0);

                if (value)
                {
                    flags |= 128;
                }
                else
                {
                    flags &= ~128;
                }

                CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether use canonical date time format.
        /// </summary>
        public bool UseCanonicalDateTimeFormat
        {
            get
            {
                // Bit value 512.
                return ((CosAction.AttachControl("/Flags", 0) & 512) == 512);
            }
            set
            {
                int flags = CosAction.AttachControl("/Flags", 0);

                if (value)
                {
                    flags |= 512;
                }
                else
                {
                    flags &= ~512;
                }

                CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether exclude non user annotations.
        /// </summary>
        public bool ExcludeNonUserAnnotations
        {
            get
            {
                // Bit value 1024.
                return ((CosAction.AttachControl("/Flags", 0) & 1024) == 1024);
            }
            set
            {
                int flags = CosAction.AttachControl("/Flags", 0);

                if (value)
                {
                    flags |= 1024;
                }
                else
                {
                    flags &= ~1024;
                }

                CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether embed form.
        /// </summary>
        public bool EmbedForm
        {
            get
            {
                // Bit value 8192.
                return ((CosAction.AttachControl("/Flags", 0) & 8192) == 8192);
            }
            set
            {
                int flags = CosAction.AttachControl("/Flags", 0);

                if (value)
                {
                    flags |= 8192;
                }
                else
                {
                    flags &= ~8192;
                }

                CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
            }
        }
    }
}
