/*
 * Builds and redraws a radio button widget annotation. The public constructor fills the annotation
 * dictionary with widget entries, an /Off state and a normal appearance dictionary holding a /Yes
 * state, then sets a ZapfDingbats font, black text and 1x1 appearances for both states. The
 * internal constructor wraps an existing dictionary instead. When the appearance is rebuilt,
 * RebuildAssistant fills the background and RebuildMenuItem strokes the border; both use an
 * ellipse for the Circle check style and a rectangle for any other style.
 */
using System;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Core;

namespace Mivoza.Pdf.Forms
{
	/// <summary>
	/// Represents radio button widget annotation.
	/// </summary>
	public class PdfRadioButtonWidget : PdfCheckWidget
	{
		#region Constructors

		/// <summary>
		/// Constructs default instance of PdfRadioButtonWidget.
		/// </summary>
		public PdfRadioButtonWidget()
		{
			// The new button is a Widget annotation with highlight mode /I, and it starts
			// unselected because its appearance state is /Off.
			NavigateConfig[PdfNames.Type] = PdfNames.Annot;
			NavigateConfig[PdfNames.Subtype] = PdfNames.Widget;
			NavigateConfig[PdfNames.H] = PdfNames.I;
			NavigateConfig[PdfNames.AS] = PdfNames.Off;
			// A 1x1 placeholder rectangle at the origin, with flags value 4.
			NavigateConfig[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
			NavigateConfig[PdfNames.F] = new PdfCosNumber(4);

			// create appearance.
			PdfCosDictionary checkedState = new PdfCosDictionary();
			// The /Yes key is present but holds null, so the normal appearance dictionary names an
			// on state alongside the /Off state set above.
			checkedState[PdfNames.Yes] = PdfCosNull.Instance;

			PdfCosDictionary c = new PdfCosDictionary();
			c[PdfNames.N] = checkedState;
			NavigateConfig[PdfNames.AP] = c;


			// set default assembler font and color
			Font = new PdfStandardFont(PdfStandardFontFace.ZapfDingbats, 1);
			TextColor = new PdfRgbColor(0, 0, 0);


			// Both state appearances start at 1x1, which matches the placeholder Rect.
			CheckedStateNormalAppearance = new PdfAnnotationAppearance(1, 1);
			UncheckedStateNormalAppearance = new PdfAnnotationAppearance(1, 1);
		}

		#endregion

		#region Internal Constructors

		internal PdfRadioButtonWidget(PdfCosDictionary handler)
			: base(handler)
		{

		}

		#endregion

		#region Internal methods

		internal override void RebuildAssistant(PdfAnnotationAppearance handler)
		{
			// Draws nothing when BackgroundColor is null; otherwise the fill covers the whole
			// appearance bounds.
			PdfColor bgColor = BackgroundColor;

			if (bgColor != null)
			{
				PdfBrush brush = new PdfBrush(bgColor);
				if (CheckStyle == PdfCheckStyle.Circle)
				{
					handler.Graphics.DrawEllipse(brush, 0, 0, handler.Width, handler.Height);
				}
				else
				{
					handler.Graphics.DrawRectangle(brush, 0, 0, handler.Width, handler.Height);
				}
			}
		}

		internal override double[] RebuildMenuItem(PdfAnnotationAppearance handler, bool syncObjectLength)
		{
			PdfColor borderColor = BorderColor;
			double borderWidth = BorderWidth;

			// Border defaults: a zero width with a color becomes width 1, and a nonzero width with
			// no color is drawn in black. For example, BorderWidth 0 with a red BorderColor gives
			// a red stroke of width 1.
			if (borderWidth == 0)
			{
				if (borderColor != null)
				{
					borderWidth = 1;
				}
			}

			if (borderWidth != 0 && borderColor == null)
			{
				borderColor = new PdfRgbColor(0, 0, 0);
			}

			double averageGlyphWidth = 0;
			double descender = 0;
			double mainFontLineWidth = 0;
			double x1Rect = 0;

			if (borderColor != null)
			{
				PdfPen pen = new PdfPen(borderColor, borderWidth);
				if (CheckStyle == PdfCheckStyle.Circle)
				{
					// The shape is inset by half the border width so the centered stroke stays
					// inside the box; width 2 on a 20x20 appearance draws at (1,1) with size
					// 18x18.
					handler.Graphics.DrawEllipse(pen, borderWidth / 2, borderWidth / 2, handler.Width - borderWidth, handler.Height - borderWidth);
				}
				else
				{
					handler.Graphics.DrawRectangle(pen, borderWidth / 2, borderWidth / 2, handler.Width - borderWidth, handler.Height - borderWidth);
				}

				// When a border is drawn, all four returned values equal the border width; with
				// width 0 and no color they all stay 0.
				double v = borderWidth;
				x1Rect = v;
				mainFontLineWidth = v;
				descender = v;
				averageGlyphWidth = v;
			}

			// The caller reads these values by position, so their order matters.
			return new double[] { averageGlyphWidth, descender, mainFontLineWidth, x1Rect };
		}
		#endregion
	}
}
