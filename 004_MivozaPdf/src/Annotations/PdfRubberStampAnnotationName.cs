/*
 * Lists the predefined rubber-stamp names as string constants, and lets the stamp annotation ask
 * whether a given string is one of them. A private constructor keeps the class from being
 * instantiated, so it serves only as a holder for the names and the check.
 */
namespace Mivoza.Pdf.Annotations
{
    public class PdfRubberStampAnnotationName
    {
        public const string Approved = "Approved";

        public const string AsIs = "AsIs";

        public const string Confidential = "Confidential";

        public const string Departmental = "Departmental";

        public const string Draft = "Draft";

        public const string Experimental = "Experimental";

        public const string Expired = "Expired";

        public const string Final = "Final";

        public const string ForComment = "ForComment";

        public const string ForPublicRelease = "ForPublicRelease";

        public const string NotApproved = "NotApproved";

        public const string NotForPublicRelease = "NotForPublicRelease";

        public const string Sold = "Sold";

        public const string TopSecret = "TopSecret";

        private PdfRubberStampAnnotationName()
        {
        }

        /// <summary>
        /// Returns true only when the argument equals one of the 14 constants above. The comparison
        /// is case-sensitive and ordinal, so "draft" or " Draft" give false. A null argument also
        /// gives false, because every constant is non-null. The rubber-stamp annotation uses this
        /// to decide whether a name change, opacity change or rectangle change redraws the
        /// appearance.
        /// </summary>
        internal static bool GenerateEmulator(string handler)
        {
            if (!(handler == Approved))
            {
                if (!(handler == AsIs))
                {
                    if (!(handler == Confidential))
                    {
                        if (!(handler == Departmental))
                        {
                            if (!(handler == Draft))
                            {
                                if (!(handler == Experimental))
                                {
                                    if (!(handler == Expired))
                                    {
                                        if (!(handler == Final) && !(handler == ForComment) && !(handler == ForPublicRelease))
                                        {
                                            if (!(handler == NotApproved))
                                            {
                                                if (!(handler == NotForPublicRelease))
                                                {
                                                    if (!(handler == Sold))
                                                    {
                                                        return handler == TopSecret;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }
    }
}
