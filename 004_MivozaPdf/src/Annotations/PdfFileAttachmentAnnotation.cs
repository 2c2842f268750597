// Missing from the tree; written from its callers (PdfAnnotation.AddControl, PdfFlowAnnotationContent).
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.Annotations
{
	/// <summary>
	/// A file attachment annotation, drawn as an icon whose position is set through Location.
	/// </summary>
	public class PdfFileAttachmentAnnotation : PdfMarkupAnnotation
	{
		internal PdfFileAttachmentAnnotation(PdfCosDictionary handler)
			: base(handler)
		{
			annotationType = PdfAnnotationType.FileAttachment;
		}

		/// <summary>
		/// Gets or sets location of annotation icon.
		/// </summary>
		public PdfPoint Location
		{
			get
			{
				if (VisualRectangle != null)
				{
					return new PdfPoint(VisualRectangle.Left, VisualRectangle.Top);
				}
				else
				{
					return null;
				}
			}

			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("Location");
				}

				// The icon keeps its size; only its top-left corner moves.
				PdfVisualRectangle rect = VisualRectangle;
				double width = (rect != null && rect.Width > 0) ? rect.Width : 20;
				double height = (rect != null && rect.Height > 0) ? rect.Height : 20;
				VisualRectangle = new PdfVisualRectangle(value.X, value.Y, width, height);
			}
		}
	}
}
