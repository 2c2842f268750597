using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// Wraps PDF transparency group.
	/// </summary>
	public class PdfTransparencyGroup : PdfGroupXObject
	{
		#region Members

		PdfColorSpace _colorSpace;

		#endregion

		#region Construction

		/// <summary>
		/// Creates a new instance of a PdfTransparencyGroup class.
		/// </summary>
		public PdfTransparencyGroup()
		{
			// Marks the group dictionary with the Transparency subtype.
			this.cosGroup[PdfNames.S] = PdfNames.Transparency;
		}

		/// <summary>
		/// Constructs a new instance of a PdfTransparencyGroup from existing PdfCosDictionary.
		/// </summary>
		/// <param name="dictionary">The transparency group dictionary.</param>
		internal PdfTransparencyGroup(PdfCosDictionary dictionary)
			: base(dictionary)
		{
			// The color space is only read when the dictionary has a CS entry; otherwise
			// ColorSpace stays null.
			PdfCosObject colorSpaceObject = dictionary[PdfNames.CS];

			if (colorSpaceObject != null)
			{
				this._colorSpace = PdfColorSpace.CreateFromCosColorSpace(colorSpaceObject);
			}
		}

		#endregion

		/// <summary>
		/// Gets or sets color space.
		/// </summary>
		public PdfColorSpace ColorSpace
		{
			get
			{
				return this._colorSpace;
			}
			set
			{
				this._colorSpace = value;

				// Setting null writes null under CS, keeping the dictionary in step with the
				// property.
				if (this._colorSpace != null)
				{
					this.cosGroup[PdfNames.CS] = this._colorSpace.QuoteNode;
				}
				else
				{
					this.cosGroup[PdfNames.CS] = null;
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the transparency group is isolated.
		/// </summary>
		public bool Isolated
		{
			get
			{
				return this.cosGroup.GetKeyValueAsBool(PdfNames.I, false);
			}
			set
			{
				this.cosGroup[PdfNames.I] = new PdfCosBoolean(value);
			}
		}

		/// <summary>
		/// Gets or sets whether an entry to specify whether the objects within a transparency group are treated as a single unit when computing the effects of blend modes and opacity.
		/// </summary>
		public bool Knockout
		{
			get
			{
				// A missing K entry reads as false.
				return this.cosGroup.GetKeyValueAsBool(PdfNames.K, false);
			}
			set
			{
				this.cosGroup[PdfNames.K] = new PdfCosBoolean(value);
			}
		}
	}
}
