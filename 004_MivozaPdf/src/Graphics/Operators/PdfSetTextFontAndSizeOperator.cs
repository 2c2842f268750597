/*
 * Models the set-font-and-size operator. A font resource name and size are written as operands,
 * and when a different PdfFont object has been assigned, that font is also registered in the
 * container's Font resources under the name. The order is name, space, size, base output, then the
 * resource update, which needs a Context.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetTextFontAndSizeOperator : PdfContentStreamOperator
	{
		private PdfCosName fFontID;
		private double fFontSize;
		private bool fFontChanged;
		private PdfFont fAvailableFont;

		public PdfSetTextFontAndSizeOperator() :
			base(PdfContentStreamOperatorType.SetTextFontAndSize)
		{
		}

		public PdfSetTextFontAndSizeOperator(PdfCosName fontID, double fontSize) :
			base(PdfContentStreamOperatorType.SetTextFontAndSize)
		{
			fFontID = fontID;
			fFontSize = fontSize;
		}

		/// <summary>
		/// Stores the font without raising the change flag, so FindAction registers nothing for a
		/// font supplied only here.
		/// </summary>
		internal PdfSetTextFontAndSizeOperator(PdfCosName fontID, double fontSize, PdfFont font)
			: this(fontID, fontSize)
		{
			fAvailableFont = font;
		}

		public PdfCosName FontID
		{
			get { return fFontID; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("FontID");
				}
				fFontID = value;
			}
		}

		public double FontSize
		{
			get { return fFontSize; }
			set { fFontSize = value; }
		}

		public PdfFont Font
		{
			get { return fAvailableFont; }
			set
			{
				// The comparison is by reference: reassigning the same instance resets the flag to
				// false.
				fFontChanged = !object.ReferenceEquals(value, fAvailableFont);
				fAvailableFont = value;
			}
		}

		internal override void FindAction(Stream stream)
		{
			// With a null name neither the operands nor the font registration happen.
			if (fFontID != null)
			{
				StreamSite.CheckActivator(stream, fFontID.Value);

				stream.WriteByte((byte)' ');

				// The size follows the name, with no range check.
				StreamSite.BatchBuildConnection(stream, new double[] { fFontSize });

				base.FindAction(stream);

                if (fFontChanged && fAvailableFont != null)
                {
					if (Context != null)
					{
						// A Resources value that is not a dictionary is treated as missing and
						// replaced.
						PdfCosDictionary resources = Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
						if (resources == null)
						{
							resources = new PdfCosDictionary();

							Context.ContentStreamContainer[PdfNames.Resources] = resources;
						}

						PdfCosDictionary fonts = resources[PdfNames.Font] as PdfCosDictionary;
						if (fonts == null)
						{
							fonts = new PdfCosDictionary();

							resources[PdfNames.Font] = fonts;
						}

						// An existing entry under this name is overwritten by the font's
						// RegisterComponent.
						fonts[fFontID] = fAvailableFont.RegisterComponent;
					}
				}
			}
		}
	}
}
