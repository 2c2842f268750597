/*
 * Decides from an image dictionary whether the image has four colour channels, and reads its
 * height, then hands both to SolutionProvider to decode one input stream into a PdfStream. The
 * constructor caches these values, so it must run before DeployContext.
 */
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.NetStandard
{
	internal class ConditionLayout
	{
		private PdfCosDictionary imageDictionary;
		private bool isCmyk;
		private int height;
		private bool openPane;
		/// <summary>
		/// A null dictionary leaves isCmyk false and height 0.
		/// </summary>
		internal ConditionLayout(PdfCosDictionary imageDictionary)
		{
			this.imageDictionary = imageDictionary;

			if (this.imageDictionary != null)
			{
				this.imageDictionary.ExtractRegistry("/ColorSpace", "");
				isCmyk = IsCmykColorSpace(this.imageDictionary);
				height = this.imageDictionary.AttachControl(PdfNames.Height, -1);
			}
		}

		internal bool OpenPane
		{
			get
			{
				return openPane;
			}
			set
			{
				openPane = value;
			}
		}

		/// <summary>
		/// A name counts as CMYK only when it is /DeviceCMYK or /CMYK. An array counts only when it
		/// starts with /ICCBased and its second entry is a stream with N equal to 4.
		/// </summary>
		private bool IsCmykColorSpace(PdfCosDictionary dictionary)
		{
			bool result = false;
			PdfCosName name = dictionary[PdfNames.ColorSpace] as PdfCosName;

			if (name != null)
			{
				result = name.Value == "/DeviceCMYK" || name.Value == "/CMYK";
			}
			else
			{
				PdfCosArray array = dictionary[PdfNames.ColorSpace] as PdfCosArray;

				if (array != null)
				{
					if (array.Length > 0)
					{
						name = array[0] as PdfCosName;

						if (name != null)
						{
							if (name.Value == "/ICCBased")
							{
								PdfCosStream iccStream = array[1] as PdfCosStream;

								if (iccStream != null)
								{
									// An ICC stream with no N entry falls back to 0, so it is not
									// treated as CMYK.
									result = iccStream.AttachControl(PdfNames.N, 0) == 4;
								}
							}
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// SolutionProvider is first given the cached CMYK flag and height, then writes to output,
		/// so the constructor's values decide how the data is read.
		/// </summary>
		internal void DeployContext(Stream input, PdfStream output, bool option, bool unusedOption)
		{
			SolutionProvider decoder = new SolutionProvider(input);
			decoder.ListMethod(isCmyk, height);
			decoder.CloneOptions(output, option);
		}
	}
}
