/*
 * Draws the visible appearance of a signature widget from the signature's contact info, reason,
 * location and /M time. ConnectDevice returns early when the field has no signature. Otherwise it
 * sizes the appearance from the widget box, swapping width and height for quarter-turn rotations,
 * and stops if either side is zero. It then writes the non-empty text lines in Helvetica 10 into a
 * form named /n2, layers a blank /n0 form and that text form into a 100x100 form, and scales the
 * result into the appearance.
 */
using System;
using System.Globalization;
using Mivoza.Pdf.Annotations;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Forms
{
	/// <summary>
	/// Represents signature widget annotation.
	/// </summary>
	public class PdfSignatureWidget : PdfFieldWidget
	{
		#region Constructors

		/// <summary>
		/// Constructs default instance of PdfSignatureWidget.
		/// </summary>
		public PdfSignatureWidget()
		{

		}

		#endregion

		#region Internal Constructors

		internal PdfSignatureWidget(PdfCosDictionary handler)
			: base(handler)
		{

		}

		#endregion

		#region Internal Properties

		/// <summary>
		/// Returns null when this widget's field is not a PdfSignatureField.
		/// </summary>
		internal PdfSignatureField SignatureField { get { return Field as PdfSignatureField; } }

		#endregion

		#region Internal Methods

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
		internal override void ConnectDevice()
		{
			// With no signature, the existing appearance is left as it is; the field's
			// CreateAppearance clears it instead.
			if (SignatureField.Signature == null)
			{
				// hide.
				return;
			}

			PdfStandardRectangle box = CloneNode;
			int rotation = Rotation;
			double aW = box.Width;
			double aH = box.Height;

			// Rotations of ±90 and ±270 swap the sides, so a 200x50 box rotated 90 gets a 50x200
			// appearance.
			switch (rotation)
			{
				case 90:
				case 270:
				case -90:
				case -270:
					double h = aW;
					aW = aH;
					aH = h;
					break;
			}

			NormalAppearance = new PdfAnnotationAppearance(aW, aH);
			// For a zero-size box, the appearance is created but left empty.
			if (aW == 0 || aH == 0)
			{
				return;
			}

			PdfCosArray matrix = QuoteStream();
			appearance.ContentStreamContainer[PdfNames.Matrix] = matrix;

			PdfStandardFont f = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10);
			PdfBrush tb = new PdfBrush(TextColor != null ? TextColor : new PdfRgbColor(0, 0, 0));

			// A null or empty value produces an empty line, and empty lines are skipped when
			// drawing, so no gap appears.
			string l1 = string.IsNullOrEmpty(SignatureField.Signature.ContactInfo) ? "" : "Digitally signed by " + SignatureField.Signature.ContactInfo;
			string l2 = string.IsNullOrEmpty(SignatureField.Signature.Reason) ? "" : "Reason: " + SignatureField.Signature.Reason;
			string l3 = string.IsNullOrEmpty(SignatureField.Signature.Location) ? "" : "Location: " + SignatureField.Signature.Location;
			string l4 = "";

			// set signature datetime
			PdfCosString dt = SignatureField.Signature.RemoveIcon[PdfNames.M] as PdfCosString;
			// The /M string is converted by EditorTable.RemoveIcon and formatted with the
			// invariant culture.
			if (dt != null)
			{
				l4 = string.Format(CultureInfo.InvariantCulture, "{0}", EditorTable.RemoveIcon(dt.Value));
			}

			// measure lines
			double w1 = f.RebuildPane(l1);
			double w2 = f.RebuildPane(l2);
			double w3 = f.RebuildPane(l3);
			double w4 = f.RebuildPane(l4);

			// calculate max width
			double maxW = Math.Max(Math.Max(Math.Max(w1, w2), w3), w4) + 2;

			// create form for lines
			PdfFormXObject fo = new PdfFormXObject(maxW, 40);
			fo.ContentStreamContainer[PdfNames.Name] = new PdfCosName("/n2");
			// Lines start at y=1 and step down by 10 for each non-empty line, so four lines land
			// at 1, 11, 21 and 31 within the height of 40.
			double y = 1;
			if (l1 != "")
			{
				fo.Graphics.DrawString(l1, f, tb, 1, y);
				y += 10;
			}
			if (l2 != "")
			{
				fo.Graphics.DrawString(l2, f, tb, 1, y);
				y += 10;
			}
			if (l3 != "")
			{
				fo.Graphics.DrawString(l3, f, tb, 1, y);
				y += 10;
			}
			if (l4 != "")
			{
				fo.Graphics.DrawString(l4, f, tb, 1, y);
				y += 10;
			}


			// create blank form
			PdfFormXObject resF0 = new PdfFormXObject(maxW, 40);
			resF0.ContentStreamContainer[PdfNames.Name] = new PdfCosName("/n0");

			// create form with size 100 x 100
			PdfFormXObject n2 = new PdfFormXObject(100, 100);

			// draw blank form to n2
			n2.Graphics.DrawFormXObject(resF0, 0, 0, n2.Width, n2.Height);


			// draw signature lines form to n2
			n2.Graphics.DrawFormXObject(fo, 0, 0, n2.Width, n2.Height);

			// draw n2 to appearance
			appearance.Graphics.DrawFormXObject(n2, 0, 0, aW, aH);
		}

		#endregion
	}
}
