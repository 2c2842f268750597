using System;

namespace Mivoza.Pdf.NetStandard
{
	/// <summary>
	///	Class that represents action that controls multimedia playback.
	/// </summary>
	internal class PdfRenditionAction : Actions.PdfAction
	{
		/// <summary>
		/// Stays null when the wrapped dictionary has no /R dictionary; the setter writes to /R,
		/// this field does not.
		/// </summary>
		protected NetworkOptions _renditionObject;

		/// <summary>
		///	Initializes new instance of the PdfRenditionAction class.
		/// </summary>
		internal PdfRenditionAction()
			: this(new Core.Cos.PdfCosDictionaryContainer())
		{
			// The chained constructor has already run on an empty dictionary, so these entries are
			// written fresh and nothing is loaded from /R.
			this.CosAction[Core.PdfNames.Type] = Core.PdfNames.Action;
			this.CosAction[Core.PdfNames.S] = Core.PdfNames.Rendition;

			// Goes through the setter so the new rendition's dictionary is also stored under /R.
			this.RenditionObject = new NetworkOptions();
			// Writes /OP as the number 0 explicitly instead of leaving it absent.
			this.OperationType = 0;

			// Writes null under /Next after the other entries.
			this.CosAction[Core.PdfNames.Next] = null;
		}

		/// <summary>
		///	Initializes new instance of the PdfRenditionAction class.
		/// </summary>
		/// <param name="cosDictionary">Underlying COS dictionary object.</param>
		internal PdfRenditionAction(Core.Cos.PdfCosDictionary cosDictionary)
			: base(cosDictionary)
		{
			// load rendition
			Core.Cos.PdfCosDictionaryContainer cosRendition = cosDictionary[Core.PdfNames.R] as Core.Cos.PdfCosDictionaryContainer;

			// Only a dictionary container is taken as the rendition; any other object under /R
			// leaves the field null.
			if (cosRendition != null)
			{
				this._renditionObject = new NetworkOptions(cosRendition);
			}
		}

		/// <summary>
		/// Gets or sets a  <see cref="NetworkOptions"/> object to be played.
		/// </summary>
		internal NetworkOptions RenditionObject
		{
			get { return this._renditionObject; }
			set
			{
				// The field and the /R entry are updated together so reads and the saved
				// dictionary agree.
				this._renditionObject = value;

				if (this._renditionObject != null)
				{
					this.CosAction[Core.PdfNames.R] = this._renditionObject.DeleteQueue;
				}
				else
				{
					// A null value writes null to /R, not an empty rendition.
					this.CosAction[Core.PdfNames.R] = null;
				}
			}
		}

		/// <summary>
		/// Sets a  <see cref="Pdf.Annotations.PdfScreenAnnotation"/> serving as target object (typically a screen annotations).
		/// </summary>
		internal Annotations.PdfScreenAnnotation TargetAnnotation
		{
			// Write-only. Value must not be null, because its member is read with no check.
			set
			{
				this.CosAction[Core.PdfNames.AN] = value.NavigateConfig;
			}
		}

		/// <summary>
		/// Gets or sets the operation to be performed.
		/// </summary>
		internal int OperationType
		{
			// Reads the /OP key, with 0 passed as the fallback argument.
			get { return this.CosAction.AttachControl("/OP", 0); }
			// Stored as a COS number; any int is accepted unchecked.
			set { this.CosAction[Core.PdfNames.OP] = new Core.Cos.PdfCosNumber(value); }
		}
	}
}
