// A JPEG image; missing from the tree, written from its callers. The JPEG data is embedded as it
// is (DCTDecode); size and components come from its frame header.
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Exceptions;

namespace Mivoza.Pdf.Graphics
{
	/// <summary>
	/// An image read from JPEG data.
	/// </summary>
	public class PdfJpegImage : PdfImage
	{
		/// <summary>
		/// Reads a JPEG image from stream.
		/// </summary>
		public PdfJpegImage(Stream stream)
		{
			PdfBlockStream data = new PdfBlockStream();
			stream.CopyTo(data);
			byte[] bytes = data.ToArray();
			int width = 0, height = 0, components = 0, bits = 8;
			int position = 2;
			if (bytes.Length < 4 || bytes[0] != 0xFF || bytes[1] != 0xD8)
				throw new PdfInvalidDataException("Invalid JPEG image.");
			while (position + 9 < bytes.Length)
			{
				if (bytes[position] != 0xFF)
				{
					position++;
					continue;
				}
				int marker = bytes[position + 1];
				int length = (bytes[position + 2] << 8) | bytes[position + 3];
				// Start of frame markers (SOF0-SOF15 except DHT, JPG and DAC) carry the size.
				if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
				{
					bits = bytes[position + 4];
					height = (bytes[position + 5] << 8) | bytes[position + 6];
					width = (bytes[position + 7] << 8) | bytes[position + 8];
					components = bytes[position + 9];
					break;
				}
				position += 2 + length;
			}
			if (width == 0 || height == 0)
				throw new PdfInvalidDataException("Invalid JPEG image, no frame header.");

			PdfCosStream image = new PdfCosStream();
			image[PdfNames.Width] = new PdfCosNumber(width);
			image[PdfNames.Height] = new PdfCosNumber(height);
			image[PdfNames.BitsPerComponent] = new PdfCosNumber(bits);
			image[PdfNames.ColorSpace] = components == 1 ? PdfNames.DeviceGray : components == 4 ? PdfNames.DeviceCMYK : PdfNames.DeviceRGB;
			image[PdfNames.Filter] = PdfNames.GetMatchingName("/DCTDecode");
			data.Position = 0;
			image.InternalStream = data;
			Init(image);
		}
	}
}
