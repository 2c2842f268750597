/*
 * Represents a stroke colour-space operator that names a colour space and can register a
 * PdfColorSpace object under that name. FindAction writes the name, a space and the base output.
 * After that, if ColorSpace was set to a different instance and a Context exists, it creates any
 * missing Resources and ColorSpace dictionaries and stores the QuoteNode.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetStrokeColorSpaceOperator : PdfContentStreamOperator
	{
		private PdfCosName fColorSpaceID;
		private bool fColorSpaceChanged;
		private PdfColorSpace fDefaultColorSpace;

		public PdfSetStrokeColorSpaceOperator() :
			base(PdfContentStreamOperatorType.SetStrokeColorSpace)
		{
		}

		public PdfSetStrokeColorSpaceOperator(PdfCosName colorSpaceID) :
			base(PdfContentStreamOperatorType.SetStrokeColorSpace)
		{
			fColorSpaceID = colorSpaceID;
		}

		/// <summary>
		/// Sets the colour space directly, leaving the change flag false, so no registration
		/// follows unless ColorSpace is assigned later.
		/// </summary>
		internal PdfSetStrokeColorSpaceOperator(PdfCosName colorSpaceID, PdfColorSpace colorSpace) :
			this(colorSpaceID)
		{
			fDefaultColorSpace = colorSpace;
		}

		public PdfCosName ColorSpaceID
		{
			get { return fColorSpaceID; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("ColorSpaceID");
				}
				fColorSpaceID = value;
			}
		}

		public PdfColorSpace ColorSpace
		{
			get { return fDefaultColorSpace; }
			set
			{
				// The comparison is by reference: setting the same instance again clears the flag.
				fColorSpaceChanged = !object.ReferenceEquals(value, fDefaultColorSpace);
				fDefaultColorSpace = value;
			}
		}

		internal override void FindAction(Stream stream)
		{
			// A null name means nothing is written and no resources change.
			if (fColorSpaceID != null)
			{
				StreamSite.CheckActivator(stream, fColorSpaceID.Value);

				stream.WriteByte((byte)' ');

				base.FindAction(stream);

				if (fColorSpaceChanged && fDefaultColorSpace != null)
				{
					if (Context != null)
					{
						// A Resources value that is not a dictionary is replaced by a new one.
						PdfCosDictionary resources = Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
						if (resources == null)
						{
							resources = new PdfCosDictionary();

							Context.ContentStreamContainer[PdfNames.Resources] = resources;
						}

						PdfCosDictionary colorSpace = resources[PdfNames.ColorSpace] as PdfCosDictionary;
						if (colorSpace == null)
						{
							colorSpace = new PdfCosDictionary();

							resources[PdfNames.ColorSpace] = colorSpace;
						}

						// Any earlier entry under this name is overwritten.
						colorSpace[fColorSpaceID] = fDefaultColorSpace.QuoteNode;
					}
				}
			}
		}
	}
}
