// Missing from the tree; written from its callers (content parsers, image extraction, colour
// transforms, redaction). Undoes an image XObject's filters through the library's filter chain
// (FileTree, with its JPEG decoder) and lays the samples out in rows per the image's colour space.
using System;
using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.Imaging
{
	/// <summary>
	/// Decodes image XObjects and inline images into visual images.
	/// </summary>
	internal static class PdfImageDecoder
	{
		/// <summary>
		/// Decodes the image with its pixel data.
		/// </summary>
		internal static PdfVisualImage GenerateEmulator(PdfCosStream image)
		{
			return Decode(image, true, false, null);
		}

		/// <summary>
		/// Decodes the image, with its pixel data when decodeData is set.
		/// </summary>
		internal static PdfVisualImage SaveReference(PdfCosStream image, bool decodeData)
		{
			return Decode(image, decodeData, false, null);
		}

		/// <summary>
		/// Decodes the image with its pixel data, for a colour conversion.
		/// </summary>
		internal static PdfVisualImage DecodeForegroundObject(PdfCosStream image)
		{
			return Decode(image, true, false, null);
		}

		/// <summary>
		/// Reads the image's dictionary and, when decodeData is set, its samples: rows of
		/// Width × components × BitsPerComponent bits, each row padded to a byte. keepNative leaves
		/// JPEG and JPEG 2000 data compressed.
		/// </summary>
		internal static PdfVisualImage Decode(PdfCosStream image, bool decodeData, bool keepNative, PdfImageDecoderContext context)
		{
			PdfVisualImage result = new PdfVisualImage();
			result.DetachDockingPane = image;
			result.Width = image.AttachControl(PdfNames.Width, 0);
			result.Height = image.AttachControl(PdfNames.Height, 0);
			result.IsImageMask = image.GetKeyValueAsBool(PdfNames.ImageMask, false);
			result.BitsPerComponent = result.IsImageMask ? 1 : image.AttachControl(PdfNames.BitsPerComponent, 8);
			PdfCosObject cs = image[PdfNames.ColorSpace];
			if (cs != null)
			{
				result.ColorSpace = PdfColorSpace.CreateFromCosColorSpace(cs);
			}

			PdfCosArray filters = image[PdfNames.Filter] as PdfCosArray;
			if (image[PdfNames.Filter] is PdfCosName filter)
			{
				filters = new PdfCosArray();
				filters.Add(filter);
			}
			PdfCosArray parameters = image[PdfNames.DecodeParms] as PdfCosArray;
			if (filters != null && parameters == null)
			{
				parameters = new PdfCosArray();
				PdfCosDictionary single = image[PdfNames.DecodeParms] as PdfCosDictionary;
				for (int i = 0; i < filters.Length; i++)
					parameters.Add(single != null && i == 0 ? (PdfCosObject)single : PdfCosNull.Instance);
			}
			if (filters != null)
			{
				// The JPEG decoder takes its colour space and row count from the parameters it is
				// handed, which are keys of the image dictionary.
				PdfCosArray imageParameters = new PdfCosArray();
				for (int i = 0; i < filters.Length; i++)
				{
					string name = filters[i].ToString();
					imageParameters.Add(name == "/DCTDecode" || name == "/DCT" ? image : parameters[i]);
				}
				parameters = imageParameters;
			}
			string last = filters != null && filters.Length > 0 ? filters[filters.Length - 1].ToString() : "";
			if (last == "/JPXDecode" || last == "/JPX")
			{
				result.ImageFormat = PdfVisualImageFormat.Jpeg2000;
			}

			if (image[PdfNames.Mask] is PdfCosArray key)
			{
				int[] range = new int[key.Length];
				for (int i = 0; i < key.Length; i++)
					range[i] = (int)((key[i] as PdfCosNumber)?.Value ?? 0);
				result.ChromaKeyMask = range;
			}

			if (!decodeData)
			{
				return result;
			}

			int components = result.ColorSpace != null ? result.ColorSpace.ColorComponentCount : 1;
			int rowLength = checked((result.Width * components * result.BitsPerComponent + 7) / 8);
			PdfImageStream data = new PdfImageStream(rowLength, result.Height);
			PdfStream input = image.InternalStream;
			if (input != null)
			{
				long start = input.Position;
				if (!image.SplitComponent)
				{
					input.Position = 0;
				}
				if (filters == null || filters.Length == 0)
				{
					// Unfiltered data is read in place; an inline image's caller moves past it.
					ReadFully(input, data.Strips[0]);
					input.Position = image.SplitComponent ? start : 0;
				}
				else
				{
					PdfBlockStream decoded = new PdfBlockStream();
					int jpxResult1 = 0;
					int jpxResult2 = 0;
					FileTree.SaveReference(input, filters, parameters, !keepNative, image.SplitComponent, ref decoded, ref jpxResult1, ref jpxResult2);
					decoded.Position = 0;
					if (keepNative && (last == "/DCTDecode" || last == "/DCT" || last == "/JPXDecode" || last == "/JPX"))
					{
						data.SetStrips(0, 0, new byte[][] { decoded.ToArray() });
					}
					else
					{
						ReadFully(decoded, data.Strips[0]);
					}
					if (!image.SplitComponent)
					{
						input.Position = 0;
					}
				}
			}
			data.Position = 0;
			result.ImageStream = data;

			if (image[PdfNames.SMask] is PdfCosStream softMask)
			{
				result.Mask = Decode(softMask, true, keepNative, context);
			}
			else if (image[PdfNames.Mask] is PdfCosStream stencil)
			{
				result.Mask = Decode(stencil, true, keepNative, context);
			}
			return result;
		}

		private static void ReadFully(System.IO.Stream input, byte[] buffer)
		{
			int total = 0;
			int n;
			while (total < buffer.Length && (n = input.Read(buffer, total, buffer.Length - total)) > 0)
			{
				total += n;
			}
		}
	}
}
