/*
 * Wraps a ResetForm action: a list of field names from /Fields and the bit 1 flag that says
 * whether those fields are reset or excluded from the reset. The list is cached in memory at load
 * time and is written back only through the Fields setter.
 */
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Actions
{
    /// <summary>
    /// PdfResetFormAction
    /// </summary>
    public class PdfResetFormAction : PdfAction
    {
        protected List<string> fields;

        /// <summary>
        /// Initializes new instance of the PdfResetFormAction.
        /// </summary>
        public PdfResetFormAction()
        {
            CosAction[PdfNames.S] = PdfNames.ResetForm;
            fields = new List<string>();
        }

        internal PdfResetFormAction(PdfCosDictionary handler)
          : base(handler)
        {
            fields = new List<string>();

            // Only string entries are kept; entries of any other type in /Fields are skipped.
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
                // Null removes /Fields from the dictionary but leaves the cached list as it was,
                // so the getter still returns the old names.
                if (value == null)
                {
                    CosAction[PdfNames.Fields] = null;
                    return;
                }

                // The caller's list is kept by reference. Later changes to it show through the
                // getter but reach /Fields only on the next assignment.
                fields = value;

                PdfCosArray arr = CosAction[PdfNames.Fields] as PdfCosArray;

                // The array is refilled only when /Fields already holds one; otherwise only the
                // cached list changes.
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
        /// Gets or sets the reset fields.
        /// </summary>
        public bool ResetFields
        {
            get
            {
                // A set bit 1 means the listed fields are excluded, so ResetFields is true only
                // when that bit is clear; an absent /Flags reads as 0 and therefore as true.
                return !((CosAction.AttachControl("/Flags", 0) & 1) == 1);
            }
            set
            {
                // The whole /Flags value is replaced with 0 or 1, which drops any other bits it
                // held.
                int flags = value ? 0 : 1;
                CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
            }
        }
    }
}
