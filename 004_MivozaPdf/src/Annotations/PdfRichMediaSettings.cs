/*
 * Wraps a rich media settings dictionary and keeps typed activation and deactivation objects in
 * step with its /Activation and /Deactivation entries. Whether the object is new or loaded, it
 * ends up with both entries. Existing dictionaries are wrapped, and missing ones are created and
 * written back into the wrapped dictionary.
 */
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
namespace Mivoza.Pdf.Annotations
{
	// ___________________________________________________________________________
    public class PdfRichMediaSettings
    {
        // -----------------------------------------------------------------------
        private PdfCosDictionary handler;
		private PdfRichMediaActivation mediaActivation;
		private PdfRichMediaDeactivation mediaDeactivation;
		// -----------------------------------------------------------------------
		public PdfRichMediaSettings()
		{
			this.handler = new PdfCosDictionaryContainer();
            this.handler[PdfNames.Type] = PdfNames.RichMediaSettings;

            // Set through the internal setters so the new objects' dictionaries are stored under
            // /Activation and /Deactivation.
            this.MediaActivation = new PdfRichMediaActivation();
            this.MediaDeactivation = new PdfRichMediaDeactivation();
		}
		// -----------------------------------------------------------------------
		internal PdfRichMediaSettings(PdfCosDictionary handler)
		{
			this.handler = handler;

            PdfCosDictionary activation = this.handler[PdfNames.Activation] as PdfCosDictionary;
            if (activation != null)
            {
                // An existing dictionary is wrapped through the field, which leaves the entry
                // untouched.
                this.mediaActivation = new PdfRichMediaActivation(activation);
            }
            else
            {
                // A missing or non-dictionary /Activation is replaced with a new default, which
                // changes the loaded dictionary.
                this.MediaActivation = new PdfRichMediaActivation();
            }

            PdfCosDictionary deactivation = this.handler[PdfNames.Deactivation] as PdfCosDictionary;
            if (deactivation != null)
            {
                // Same pattern as activation, so a loaded dictionary also gains /Deactivation when
                // it lacks one.
                this.mediaDeactivation = new PdfRichMediaDeactivation(deactivation);
            }
            else
            {
                this.MediaDeactivation = new PdfRichMediaDeactivation();
            }
		}
		// -----------------------------------------------------------------------
		internal PdfCosDictionary BatchBuildConnection
		{
			get { return (this.handler); }
			// Replaces only the wrapped dictionary, and the activation and deactivation objects
			// stay as they are.
			set { this.handler = value; }
		}
		// -----------------------------------------------------------------------
		public PdfRichMediaActivation MediaActivation
		{
			get { return (this.mediaActivation); }
			internal set 
			{
                this.mediaActivation = value;
                // Activation is linked through ReduceTreeNode, and null assigns null to the entry.
                this.handler[PdfNames.Activation] = (this.mediaActivation != null) ? this.mediaActivation.ReduceTreeNode : null;
			}
		}
		// -----------------------------------------------------------------------
		public PdfRichMediaDeactivation MediaDeactivation
		{
			get { return (this.mediaDeactivation); }
			internal set 
			{ 
				this.mediaDeactivation = value;
                // Deactivation is linked through CheckActivator, unlike activation above, and null
                // assigns null to the entry.
                this.handler[PdfNames.Deactivation] = (this.mediaDeactivation != null) ? this.mediaDeactivation.CheckActivator : null; 
			}
		}
		// -----------------------------------------------------------------------
	}
	// ___________________________________________________________________________
}
