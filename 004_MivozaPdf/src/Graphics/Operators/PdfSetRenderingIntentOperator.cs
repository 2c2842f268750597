/*
 * Wraps a rendering-intent name and writes that name, a space, then the base output.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetRenderingIntentOperator : PdfContentStreamOperator
	{
		private PdfCosName fRenderingIntent;

		public PdfSetRenderingIntentOperator() :
			base(PdfContentStreamOperatorType.SetRenderingIntent)
		{
		}

		public PdfSetRenderingIntentOperator(PdfCosName renderingIntent) :
			base(PdfContentStreamOperatorType.SetRenderingIntent)
		{
			fRenderingIntent = renderingIntent;
		}

		public PdfCosName RenderingIntent
		{
			get { return fRenderingIntent; }
			set
			{
				// The setter rejects null, while the constructors accept any value, including
				// null.
				if (value == null)
				{
					throw new ArgumentNullException("RenderingIntent");
				}
				fRenderingIntent = value;
			}
		}

		internal override void FindAction(Stream stream)
		{
			// A null intent suppresses all output, including the base operator output.
			if (fRenderingIntent != null)
			{
				StreamSite.CheckActivator(stream, fRenderingIntent.Value);

				stream.WriteByte((byte)' ');

				base.FindAction(stream);
			}
		}
	}
}
