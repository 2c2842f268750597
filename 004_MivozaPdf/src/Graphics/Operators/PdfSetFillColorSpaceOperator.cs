/*
 * Represents a fill colour-space operator that names a colour space and can register a
 * PdfColorSpace object under that name. FindAction writes the name, a space and the base output.
 * Only then, if ColorSpace was set to a different instance and a Context exists, does it create
 * any missing Resources and ColorSpace dictionaries and store the colour space's QuoteNode there.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetFillColorSpaceOperator : PdfContentStreamOperator
	{
		private PdfCosName fColorSpaceID;
		private bool fColorSpaceChanged;
		private PdfColorSpace fDefaultColorSpace;

		public PdfSetFillColorSpaceOperator() :
			base(PdfContentStreamOperatorType.SetFillColorSpace)
		{
		}

		public PdfSetFillColorSpaceOperator(PdfCosName colorSpaceID) :
			base(PdfContentStreamOperatorType.SetFillColorSpace)
		{
			fColorSpaceID = colorSpaceID;
		}

		/// <summary>
		/// Stores the colour space without raising the change flag, so FindAction registers nothing
		/// for an object supplied only here.
		/// </summary>
		internal PdfSetFillColorSpaceOperator(PdfCosName colorSpaceID, PdfColorSpace colorSpace) :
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
				// The comparison is by reference, so assigning the instance already held clears
				// the flag and skips registration.
				fColorSpaceChanged = !object.ReferenceEquals(value, fDefaultColorSpace);
				fDefaultColorSpace = value;
			}
		}

		internal override void FindAction(Stream stream)
		{
			// With a null name nothing is written at all, neither the base output nor the resource
			// entry.
			if (fColorSpaceID != null)
			{
				StreamSite.CheckActivator(stream, fColorSpaceID.Value);

				stream.WriteByte((byte)' ');

				base.FindAction(stream);
				
                if (fColorSpaceChanged && fDefaultColorSpace != null && Context != null)
                {
					// An existing Resources value that is not a dictionary is treated as missing
					// and replaced.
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

					// Overwrites any earlier entry with the same name.
					colorSpace[fColorSpaceID] = fDefaultColorSpace.QuoteNode;
				}
			}
		}
	}
}
