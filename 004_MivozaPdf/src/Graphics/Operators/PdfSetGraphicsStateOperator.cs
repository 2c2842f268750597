/*
 * Wraps a graphics-state resource name and writes that name, a space, then the base output.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetGraphicsStateOperator : PdfContentStreamOperator
	{
		private PdfCosName fGraphicsStateID;

		public PdfSetGraphicsStateOperator() :
			base(PdfContentStreamOperatorType.SetGraphicsState)
		{
		}

		public PdfSetGraphicsStateOperator(PdfCosName graphicsStateID) :
			base(PdfContentStreamOperatorType.SetGraphicsState)
		{
			fGraphicsStateID = graphicsStateID;
		}

		public PdfCosName GraphicsStateID
		{
			get { return fGraphicsStateID; }
			set
			{
				// The setter rejects null, but the constructors can still leave the name null.
				if (value == null)
				{
					throw new ArgumentNullException("GraphicsStateID");
				}
				fGraphicsStateID = value;
			}
		}

		internal override void FindAction(Stream stream)
		{
			// Without a name nothing is written, not even the base output.
			if (fGraphicsStateID != null)
			{
				StreamSite.CheckActivator(stream, fGraphicsStateID.Value);

				stream.WriteByte((byte)' ');

				base.FindAction(stream);
			}
		}
	}
}
