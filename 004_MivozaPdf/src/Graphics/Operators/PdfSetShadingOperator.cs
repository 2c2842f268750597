/*
 * Represents the shading operator. It names a shading resource and, when built internally with
 * that shading's dictionary, can expose a PdfShading created from the dictionary on first request.
 * Writing emits only the name, a space and the base output; the dictionary and PdfShading play no
 * part in it.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Graphics.Operators
{
	public class PdfSetShadingOperator : PdfContentStreamOperator
	{
		/// <summary>
		/// Set only through the internal constructor. It is the sole source for the Shading
		/// property.
		/// </summary>
		private PdfCosDictionaryContainer fShadingDictionary;
		private PdfCosName fShadingID;
		private PdfShading fShading;

		public PdfSetShadingOperator() :
			base(PdfContentStreamOperatorType.SetShading)
		{
		}

		/// <summary>
		/// Passes no dictionary, so Shading stays null for instances built this way.
		/// </summary>
		public PdfSetShadingOperator(PdfCosName shadingID) :
			this(shadingID, null)
		{
		}

		internal PdfSetShadingOperator(PdfCosName shadingID, PdfCosDictionaryContainer shadingDictionary) :
			base(PdfContentStreamOperatorType.SetShading)
		{
			fShadingID = shadingID;
			fShadingDictionary = shadingDictionary;
		}

		public PdfCosName ShadingID
		{
			get { return fShadingID; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("ShadingID");
				}
				fShadingID = value;
			}
		}

		public PdfShading Shading
		{
			get
			{ 
				// The object is created once and cached. With no dictionary the getter returns
				// null on every call.
				if (fShading == null)
				{
					if (fShadingDictionary != null)
					{
						fShading = PdfShading.CreateFromCosDictionary(fShadingDictionary);
					}
				}

				return fShading; 
			}
		}

		internal override void FindAction(Stream stream)
		{
			// A null name suppresses all output.
			if (fShadingID != null)
			{
				StreamSite.CheckActivator(stream, fShadingID.Value);

				stream.WriteByte((byte)' ');

				base.FindAction(stream);
			}
		}
	}
}
