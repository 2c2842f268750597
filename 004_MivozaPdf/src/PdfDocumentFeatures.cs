/*
 * Holds a set of on/off switches for parts of a PDF document: pages, page graphics and
 * annotations, outline, form fields, JavaScript blocks, file attachments and named destinations,
 * plus two split flags that only code in the same assembly can reach. Each switch is a private
 * bool behind a get/set property that stores and returns the value as is, with no checks and no
 * links between switches. Two constructors pick the starting values.
 */
namespace Mivoza.Pdf
{
    public class PdfDocumentFeatures
    {
        private bool enablePages;
        private bool enablePageGraphics;
        private bool enablePageAnnotations;
        private bool enableDocumentOutline;
        private bool enableDocumentFormFields;
        private bool enableDocumentJavaScriptBlocks;
        private bool enableDocumentFileAttachments;
        private bool enableDocumentNamedDestinations;
        private bool splitPackage;
        private bool splitProject;

        /// <summary>
        /// Only pages start enabled. The other seven feature flags keep the C# default of false,
        /// and the explicit false for the two split flags matches that default, so a new instance
        /// reads EnablePages true and everything else false.
        /// </summary>
        public PdfDocumentFeatures()
        {
            splitPackage = false;
            splitProject = false;
            enablePages = true;
        }

        /// <summary>
        /// Sets all ten fields to enableAll, EnablePages included, so new
        /// PdfDocumentFeatures(false) differs from the public constructor: its EnablePages is
        /// false.
        /// </summary>
        internal PdfDocumentFeatures(bool enableAll)
        {
            enableDocumentFileAttachments = enableAll;
            enableDocumentFormFields = enableAll;
            enableDocumentJavaScriptBlocks = enableAll;
            enableDocumentNamedDestinations = enableAll;
            enableDocumentOutline = enableAll;
            splitProject = enableAll;
            splitPackage = enableAll;
            enablePageAnnotations = enableAll;
            enablePageGraphics = enableAll;
            this.enablePages = enableAll;
        }

        public bool EnablePages
        {
            get
            {
                return enablePages;
            }
            set
            {
                enablePages = value;
            }
        }

        /// <summary>
        /// The setter does not look at EnablePages, so EnablePageGraphics = true with EnablePages =
        /// false is stored unchanged. The same holds for every other switch.
        /// </summary>
        public bool EnablePageGraphics
        {
            get
            {
                return enablePageGraphics;
            }
            set
            {
                enablePageGraphics = value;
            }
        }

        public bool EnablePageAnnotations
        {
            get
            {
                return enablePageAnnotations;
            }
            set
            {
                enablePageAnnotations = value;
            }
        }

        public bool EnableDocumentOutline
        {
            get
            {
                return enableDocumentOutline;
            }
            set
            {
                enableDocumentOutline = value;
            }
        }

        public bool EnableDocumentFormFields
        {
            get
            {
                return enableDocumentFormFields;
            }
            set
            {
                enableDocumentFormFields = value;
            }
        }

        public bool EnableDocumentJavaScriptBlocks
        {
            get
            {
                return enableDocumentJavaScriptBlocks;
            }
            set
            {
                enableDocumentJavaScriptBlocks = value;
            }
        }

        public bool EnableDocumentFileAttachments
        {
            get
            {
                return enableDocumentFileAttachments;
            }
            set
            {
                enableDocumentFileAttachments = value;
            }
        }

        public bool EnableDocumentNamedDestinations
        {
            get
            {
                return enableDocumentNamedDestinations;
            }
            set
            {
                enableDocumentNamedDestinations = value;
            }
        }

        /// <summary>
        /// Internal rather than public, so callers outside the assembly can only set this through
        /// the internal constructor's enableAll.
        /// </summary>
        internal bool SplitPackage
        {
            get
            {
                return splitPackage;
            }
            set
            {
                splitPackage = value;
            }
        }

        /// <summary>
        /// Works like SplitPackage, and the internal constructor always sets it to the same value.
        /// </summary>
        internal bool SplitProject
        {
            get
            {
                return splitProject;
            }
            set
            {
                splitProject = value;
            }
        }
    }
}
