/*
 * Holds one image taken from a PDF with its pixel size, placement in user space, colour data and
 * optional soft mask or chroma key. It writes the image's data out in several formats, or zeroes
 * regions of it in place. Save drives output: it picks a source stream (the stored imageData, or
 * for Jpeg and Jpeg2000 a stream from PdfImageDecoder built on the COS image object), hands it to
 * a raw copy, SaveAsTiff or SaveAsPng, then rewinds imageData. Both writers resolve an ICC space
 * to its alternate, pass known spaces to the encoder and convert the rest to RGB pixel by pixel.
 * Clearing runs from EnableToolbox row by row through QuoteNode, which zeroes bytes or bits in the
 * first strip of imageData.
 */
namespace Mivoza.Pdf.Content
{
	using System;
	using System.ComponentModel;
	using System.IO;
	using Mivoza.Pdf;
	using Mivoza.Pdf.Core;
	using Mivoza.Pdf.Core.Cos;
	using Mivoza.Pdf.Core.Exceptions;
	using Mivoza.Pdf.Core.Filters;
	using Mivoza.Pdf.Graphics;
	using Mivoza.Pdf.Imaging;
	using Mivoza.Pdf.Imaging.Png;
	using Mivoza.Pdf.Imaging.Tiff;

	/// <summary>
	/// Represents a visual image extracted from a PDF.
	/// </summary>
	public class PdfVisualImage
	{
		/// <summary>
		/// COS image object; Interpolate, the JPEG path of Save and the ImageMask and DecodeParms
		/// checks in SaveAsTiff all read entries from it.
		/// </summary>
		private PdfCosStream imageObject;
		private bool isImageMask;
		private PdfVisualImageFormat imageFormat;
		private int width;
		private int height;
		private double displayWidth;
		private double displayHeight;
		private double dpiX;
		private double dpiY;
		private string imageID;
		private PdfPoint[] imageCorners;
		private PdfStream imageData;
		/// <summary>
		/// Soft mask; SaveAsPng takes its imageData as alpha only when its width and height match
		/// this image and it has 8 bits per component.
		/// </summary>
		private PdfVisualImage mask;
		/// <summary>
		/// Chroma key read as min/max pairs; SaveAsPng uses it only with at least six entries, as
		/// ranges for R, G and B in that order.
		/// </summary>
		private int[] chromaKeyMask;
		private int bitsPerComponent;
		private PdfColorSpace colorSpace;
		private byte[] palette;

		internal PdfVisualImage()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfVisualImage(PdfVisualImage source)
		{
			// imageObject, imageCorners, colorSpace and chromaKeyMask are shared with the source,
			// imageData goes through Clone(), and the mask is copied by recursing into this
			// constructor.
			imageObject = source.imageObject;
			isImageMask = source.isImageMask;
			imageFormat = source.imageFormat;
			width = source.width;
			height = source.height;
			displayWidth = source.displayWidth;
			displayHeight = source.displayHeight;
			dpiX = source.dpiX;
			dpiY = source.dpiY;
			imageID = source.imageID;
			imageCorners = source.imageCorners;
			imageData = source.imageData.Clone();
			bitsPerComponent = source.bitsPerComponent;
			colorSpace = source.colorSpace;
			chromaKeyMask = source.chromaKeyMask;
			if (source.mask != null)
			{
				mask = new PdfVisualImage(source.mask);
			}
		}

		internal PdfCosStream DetachDockingPane
		{
			get { return imageObject; }
			set { imageObject = value; }
		}

		/// <summary>
		/// Gets if image is mask.
		/// </summary>
		public bool IsImageMask
		{
			get { return isImageMask; }
			internal set { isImageMask = value; }
		}

		/// <summary>Specifies whether interpolation should be performed on this image.</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool Interpolate
		{
			get
			{
				bool interpolate = false;
				// An absent entry or one that is not a boolean leaves the result false.
				PdfCosBoolean intp = imageObject[PdfNames.Interpolate] as PdfCosBoolean;
				if (intp != null)
				{
					interpolate = intp.Value;
				}

				return interpolate;
			}
		}

		/// <summary>
		/// Format of the image.
		/// </summary>
		public PdfVisualImageFormat ImageFormat
		{
			get { return imageFormat; }
			internal set { imageFormat = value; }
		}

		/// <summary>
		/// Width of the image in pixels.
		/// </summary>
		public int Width
		{
			get { return width; }
			internal set { width = value; }
		}

		/// <summary>
		/// Height of the image in pixels.
		/// </summary>
		public int Height
		{
			get { return height; }
			internal set { height = value; }
		}

		/// <summary>
		/// Width of the image in user space.
		/// </summary>
		public double DisplayWidth
		{
			get { return displayWidth; }
			internal set { displayWidth = value; }
		}

		/// <summary>
		/// Height of the image in user space.
		/// </summary>
		public double DisplayHeight
		{
			get { return displayHeight; }
			internal set { displayHeight = value; }
		}

		/// <summary>
		/// Horizontal image resolution in DPI.
		/// </summary>
		public double DpiX
		{
			get { return dpiX; }
			internal set { dpiX = value; }
		}

		/// <summary>
		/// Vertical image resolution in DPI.
		/// </summary>
		public double DpiY
		{
			get { return dpiY; }
			internal set { dpiY = value; }
		}

		/// <summary>
		/// Name of the image in the page resources, or null for inline images.
		/// </summary>
		public string ImageID
		{
			get { return imageID; }
			internal set { imageID = value; }
		}

		/// <summary>
		/// Gets the image's corners in user space.
		/// </summary>
		public PdfPoint[] ImageCorners
		{
			get { return imageCorners; }
			internal set
			{
				imageCorners = value;
				// Display width is the distance from corner 0 to corner 1 and display height the
				// distance from corner 0 to corner 3, so the array needs at least four points;
				// e.g. corners (0,0), (100,0), (100,50), (0,50) give 100 by 50.
				displayWidth = Math.Sqrt((imageCorners[0].X - imageCorners[1].X) * (imageCorners[0].X - imageCorners[1].X) + (imageCorners[0].Y - imageCorners[1].Y) * (imageCorners[0].Y - imageCorners[1].Y));
				displayHeight = Math.Sqrt((imageCorners[0].X - imageCorners[3].X) * (imageCorners[0].X - imageCorners[3].X) + (imageCorners[0].Y - imageCorners[3].Y) * (imageCorners[0].Y - imageCorners[3].Y));
			}
		}

		/// <summary>
		/// For internal use.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public PdfStream ImageStream
		{
			get { return imageData; }
			set { imageData = value; }
		}

		/// <summary>
		/// Gets the mask of the image.
		/// </summary>
		public PdfVisualImage Mask
		{
			get { return mask; }
			internal set { mask = value; }
		}

		/// <summary>
		/// Gets array of color values for each color component in the image.
		/// </summary>
		public int[] ChromaKeyMask
		{
			get { return chromaKeyMask; }
			internal set { chromaKeyMask = value; }
		}

		/// <summary>
		/// Helps to calculate pixel size.
		/// </summary>
		public int BitsPerComponent
		{
			get { return bitsPerComponent; }
			internal set { bitsPerComponent = value; }
		}

		/// <summary>
		/// Color space of the image.
		/// </summary>
		public PdfColorSpace ColorSpace
		{
			get { return colorSpace; }
			internal set { colorSpace = value; }
		}

		public byte[] Palette
		{
			get { return palette; }
			internal set { palette = value; }
		}

		/// <summary>
		/// Saves the extracted image to the provided stream.
		/// Note that if the method fails stream may be left in corrupted state.
		/// </summary>
		/// <param name="stream">Stream to save the image to.</param>
		/// <param name="imageSaveFormat">Format to use to save the image.</param>
		/// <exception cref="InvalidOperationException">If image stream is not set.</exception>
		/// <exception cref="IOException">If an error occurs when writing to the stream.</exception>
		public void Save(Stream stream, PdfVisualImageSaveFormat imageSaveFormat)
		{
			if (imageData == null)
			{
				throw new InvalidOperationException("Image data has not been extracted for this image.");
			}

			if (imageSaveFormat == PdfVisualImageSaveFormat.Native)
			{
				// Native copies imageData unchanged; all other formats go through the branch
				// below.
				imageData.WriteTo(stream);
			}
			else
			{
				PdfStream imageStream = imageData;
				if (this.imageFormat == PdfVisualImageFormat.Jpeg || this.imageFormat == PdfVisualImageFormat.Jpeg2000)
				{
					// For JPEG formats the encoders are fed the ImageStream of the object
					// PdfImageDecoder.GenerateEmulator builds from the COS image, not the stored
					// imageData.
					imageStream = PdfImageDecoder.GenerateEmulator(this.imageObject).ImageStream;
				}

				switch (imageSaveFormat)
				{
					case PdfVisualImageSaveFormat.Raw:
						imageStream.WriteTo(stream);
						break;
					case PdfVisualImageSaveFormat.Tiff:
					case PdfVisualImageSaveFormat.TiffZipCompressed:
					case PdfVisualImageSaveFormat.TiffLzwCompressed:
						// The enum value itself is passed on as the last EncodeFrame argument for
						// the non-CCITT TIFF path.
						SaveAsTiff(imageStream, stream, (int)imageSaveFormat);
						break;
					case PdfVisualImageSaveFormat.Png:
						SaveAsPng(imageStream, stream);
						break;
				}
			}

			// Rewinding lets a later Save or a clearing call start from the beginning of
			// imageData.
			imageData.Position = 0;
		}

		/// <summary>
		/// Saves the image as TIFF.
		/// </summary>
		/// <param name="inputStream">Input data to be encoded.</param>
		/// <param name="outputStream">The output stream for the encoder to output to.</param>
		/// <param name="imageSaveFormat">The format value defining the compression type to use.</param>
		private void SaveAsTiff(PdfStream inputStream, Stream outputStream, int imageSaveFormat)
		{
			// by default we assume it is 1-bpc gray
			PdfColorSpaceType csType = PdfColorSpaceType.Gray;
			if (this.colorSpace != null)
			{
				csType = this.colorSpace.Type;
			}

			// An ICC-based space is judged by its alternate space, so an ICC gray image can take
			// the CCITT path.
			if (csType == PdfColorSpaceType.IccBased)
			{
				csType = (colorSpace as PdfIccColorSpace).AlternateColorSpace.Type;
			}

			if (this.bitsPerComponent == 1 && csType == PdfColorSpaceType.Gray)
			{
				// One-bit gray is CCITT-encoded first and the encoded data becomes the TIFF
				// encoder's input.
				var encoder = new CcittEncoder(this.width, this.height, inputStream, true);
				var input = encoder.Encode();

				// default black is 0 value
				short photometricInterpretation = 1;

				// When an ImageMask entry exists, DecodeParms is not consulted; BlackIs1 only
				// matters for images without that entry.
				if (this.imageObject[PdfNames.ImageMask] != null)
				{
					if (this.imageObject.ConnectDevice("/ImageMask", false))
					{
						photometricInterpretation = 0;
					}
				}
				else
				{
					var decodeParms = this.imageObject[PdfNames.DecodeParms] as PdfCosDictionary;
					if (decodeParms != null)
					{
						if (decodeParms.ConnectDevice("/BlackIs1", false))
						{
							photometricInterpretation = 0;
						}
					}
				}

				TiffEncoder tiffEncoder = new TiffEncoder(this.width, this.height, input)
				{ BitsPerComponent = this.bitsPerComponent, PhotometricInterpretation = photometricInterpretation };
				// The CCITT data goes in unfiltered: TiffEncoder tags 1-bit gray as compression 4 whatever the format.
				tiffEncoder.EncodeFrame(outputStream, 3, 0);
			}
			else
			{
				var tiffEncoder = new TiffEncoder(this.width, this.height, inputStream);
				tiffEncoder.BitsPerComponent = this.bitsPerComponent;

				// This switch uses colorSpace.Type rather than the resolved csType, so an
				// ICC-based space falls to the default branch and is converted to RGB.
				switch (colorSpace.Type)
				{
					case PdfColorSpaceType.Rgb:
					case PdfColorSpaceType.CalRgb:
						tiffEncoder.PhotometricInterpretation = 2;
						break;
					case PdfColorSpaceType.Gray:
					case PdfColorSpaceType.CalGray:
						tiffEncoder.PhotometricInterpretation = 0;
						break;
					case PdfColorSpaceType.Indexed:
						tiffEncoder.PhotometricInterpretation = 3;
						(colorSpace as PdfIndexedColorSpace).Init();
						tiffEncoder.Palette = (colorSpace as PdfIndexedColorSpace).RgbColorTable;
						break;
					case PdfColorSpaceType.Cmyk:
						tiffEncoder.PhotometricInterpretation = 5;
						break;
					default:
						// Each pixel is read as one byte per colour component, scaled to 0..1
						// (e.g. 128 becomes about 0.502), converted to three RGB bytes and
						// buffered; the buffer then replaces the encoder input and is tagged as
						// RGB.
						PdfBlockStream blockStream = new PdfBlockStream();
						byte[] outputRgb = new byte[3];
						byte[] buffer = new byte[colorSpace.ColorComponentCount];
						double[] doubleBuffer = new double[colorSpace.ColorComponentCount];
						for (int i = 0; i < this.height; i++)
						{
							for (int j = 0; j < this.width; j++)
							{
								inputStream.Read(buffer, 0, buffer.Length);
								for (int k = 0; k < doubleBuffer.Length; k++)
								{
									doubleBuffer[k] = buffer[k] / 255.0;
								}

								colorSpace.ConvertToRgb(doubleBuffer, 0, outputRgb, 0);
								blockStream.Write(outputRgb, 0, 3);
							}
						}

						blockStream.Position = 0;
						tiffEncoder.Input = blockStream;
						tiffEncoder.PhotometricInterpretation = 2;
						break;
				}

				tiffEncoder.EncodeFrame(outputStream, 3, imageSaveFormat);
			}
		}

		/// <summary>
		/// Saves the image as PNG.
		/// </summary>
		/// <param name="inputStream">The input stream.</param>
		/// <param name="outputStream">The output stream.</param>
		private void SaveAsPng(PdfStream inputStream, Stream outputStream)
		{
			bool applyMask = false;
			PdfStream smask = null;
			if (this.mask != null)
			{
				// The mask is used only when its width, height and depth line up with this image,
				// so each pixel can take exactly one mask byte in order.
				if (this.mask.Width == this.Width)
				{
					if ((this.mask.Height == this.Height) && (this.mask.BitsPerComponent == 8))
					{
						smask = this.mask.imageData;
						smask.Position = 0;
						applyMask = true;
					}
				}
			}

			// A chroma key alone turns on alpha; if a usable soft mask also exists, the soft mask
			// wins below.
			if (this.chromaKeyMask != null && this.chromaKeyMask.Length >= 6)
			{
				applyMask = true;
			}

			// by default we assume it is 1-bpc gray
			PdfColorSpaceType csType = PdfColorSpaceType.Gray;
			if (this.colorSpace != null)
			{
				csType = this.colorSpace.Type;
			}

			if (csType == PdfColorSpaceType.IccBased)
			{
				csType = (colorSpace as PdfIccColorSpace).AlternateColorSpace.Type;
			}

			switch (csType)
			{
				case PdfColorSpaceType.Indexed:
				case PdfColorSpaceType.Gray:
				case PdfColorSpaceType.Rgb:
				case PdfColorSpaceType.CalGray:
				case PdfColorSpaceType.CalRgb:
					if (this.colorSpace != null && applyMask)
					{
						// Alpha is added only for RGB and CalRgb spaces; gray, indexed and
						// ICC-based images with a mask go to the encoder without it.
						if (colorSpace.Type == PdfColorSpaceType.Rgb || colorSpace.Type == PdfColorSpaceType.CalRgb)
						{
							byte[] buffer = new byte[4];
							inputStream.Position = 0;
							PdfBlockStream rgbaStream = new PdfBlockStream();
							// Builds a four-byte RGBA pixel per source pixel: three bytes from the
							// input plus alpha from the soft mask or the chroma key.
							for (int i = 0; i < (this.width * this.height); ++i)
							{
								int len = inputStream.Read(buffer, 0, 3);
								if (smask != null)
								{
									buffer[3] = (byte)smask.ReadByte();
								}
								else
								{
									byte alpha = 0xff;
									// A pixel becomes transparent when each channel lies inside
									// its inclusive range; e.g. key {250,255,250,255,250,255}
									// makes (252,251,255) transparent but (249,251,255) opaque.
									if (buffer[0] >= chromaKeyMask[0] && buffer[0] <= chromaKeyMask[1] &&
										buffer[1] >= chromaKeyMask[2] && buffer[1] <= chromaKeyMask[3] &&
										buffer[2] >= chromaKeyMask[4] && buffer[2] <= chromaKeyMask[5])
									{
										alpha = 0;
									}

									buffer[3] = alpha;
								}

								rgbaStream.Write(buffer, 0, buffer.Length);
							}

							rgbaStream.Position = 0;
							inputStream = rgbaStream;
						}
					}

					PngEncoder pngEncoder = new PngEncoder(this.width, this.height, inputStream);
					pngEncoder.BitsPerComponent = this.bitsPerComponent;
					// No colour space means the data is encoded as gray.
					if (this.colorSpace == null)
					{
						//default value is 1 bit gray
						pngEncoder.ColorSpaceType = PdfColorSpaceType.Gray;
					}
					else
					{
						pngEncoder.ColorSpaceType = this.colorSpace.Type;
						if (this.colorSpace.Type == PdfColorSpaceType.Indexed)
						{
							(colorSpace as PdfIndexedColorSpace).Init();
							// Indexed images give the encoder the RGB colour table built by
							// Init().
							pngEncoder.IncreaseDrive = (colorSpace as PdfIndexedColorSpace).RgbColorTable;
						}
					}

					pngEncoder.Encode(outputStream);
					break;

				default:
					// Other spaces are converted pixel by pixel to three RGB bytes, with the soft
					// mask byte appended as a fourth when present; each component is read as one
					// byte.
					PdfBlockStream rgbStream = new PdfBlockStream();
					int outputChannels = 3;
					if (smask != null)
					{
						outputChannels++;
					}

					byte[] bytes = new byte[outputChannels];
					byte[] tempBytes = new byte[colorSpace.ColorComponentCount];
					double[] tempDoubles = new double[colorSpace.ColorComponentCount];
					for (int j = 0; j < this.height; ++j)
					{
						for (int k = 0; k < this.width; ++k)
						{
							int len = inputStream.Read(tempBytes, 0, tempBytes.Length);
							for (int channel = 0; channel < tempDoubles.Length; ++channel)
							{
								tempDoubles[channel] = (tempBytes[channel] / 255.0);
							}

							colorSpace.ConvertToRgb(tempDoubles, 0, bytes, 0);
							if (smask != null)
							{
								bytes[3] = (byte)smask.ReadByte();
							}

							rgbStream.Write(bytes, 0, bytes.Length);
						}
					}

					rgbStream.Position = 0;
					pngEncoder = new PngEncoder(this.width, this.height, rgbStream);
					pngEncoder.BitsPerComponent = this.bitsPerComponent;
					pngEncoder.Encode(outputStream);
					break;
			}

			// Rewinds the mask's shared imageData so it can be read again by a later save.
			if (smask != null)
			{
				smask.Position = 0;
			}
		}

		internal void BatchBuildTemplate()
		{
			// Zeroes the whole first strip of imageData, which must be a PdfImageStream.
			PdfImageStream imageStream = this.imageData as PdfImageStream;
			Array.Clear(imageStream.Strips[0], 0, imageStream.Strips[0].Length);
		}

		internal void EnableToolbox(int startX, int startY, int endX, int endY)
		{
			// Rows startY to endY are both included, each cleared over the same column range.
			for (int i = startY; i <= endY; ++i)
			{
				QuoteNode(startX, endX, i);
			}
		}

		// clears the pixels of a row between the start and end columns
		internal void QuoteNode(int startX, int endX, int row)
		{
			// An end column of -1 leaves the row untouched.
			if (endX == -1)
			{
				return;
			}

			if (endX < startX)
			{
				int tmp = endX;
				endX = startX;
				startX = tmp;
			}

			// Image masks and images without a colour space count as 1 bit per pixel; otherwise
			// e.g. 8-bit RGB gives 24 and 8-bit CMYK gives 32, while any depth other than 1, 8, 24
			// or 32 throws.
			int bitsPerPixel = 1;
			if (!this.isImageMask && colorSpace != null)
			{
				bitsPerPixel = this.bitsPerComponent * colorSpace.ColorComponentCount;
			}

			switch (bitsPerPixel)
			{
				case 1:
					ClearPixels1Bpp(startX, endX, row);
					break;
				case 8:
					ClearPixels8Bpp(startX, endX, row);
					break;
				case 24:
					ClearPixels24Bpp(startX, endX, row);
					break;
				case 32:
					ClearPixels32Bpp(startX, endX, row);
					break;
				default:
					throw new PdfUnsupportedDataException("Image format not supported for redaction.");
			}
		}

		/// <summary>
		/// Pixels are packed most significant bit first, with rows padded to whole bytes.
		/// </summary>
		private void ClearPixels1Bpp(int startX, int endX, int row)
		{
			PdfImageStream imageStream = this.imageData as PdfImageStream;
			int lengthInBits = endX - startX + 1; // we will clear bits of this length
			// For width 20 a row holds (20+7)/8 = 3 bytes, so clearing columns 5 to 17 of row 2
			// starts at byte 3*2+0 = 6.
			int dataIndex = (this.width + 7) / 8 * row + startX / 8; // index of byte in the stream

			int bitOffset = startX % 8; // starting bit offset
			byte oldData = imageStream.Strips[0][dataIndex];
			int zeroBitsInByte = Math.Min(lengthInBits, 8 - bitOffset);
			// For offset 5 and 3 bits, mask becomes 255>>5 & 255<<0 = 0b00000111 and its inverse
			// clears only pixels 5 to 7; a range inside one byte, e.g. columns 2 to 4, gives
			// 0b00111000.
			int mask = 255 >> bitOffset;
			mask &= 255 << 8 - (bitOffset + zeroBitsInByte);
			mask = ~mask;
			imageStream.Strips[0][dataIndex] = (byte)(oldData & mask);
			dataIndex++;
			lengthInBits -= zeroBitsInByte;
			// Whole bytes in the middle of the range are zeroed outright; in the example byte 7
			// (pixels 8 to 15) is cleared, leaving 2 bits.
			for (; lengthInBits >= 8; lengthInBits -= 8)
			{
				imageStream.Strips[0][dataIndex] = 0;
				dataIndex++;
			}

			if (lengthInBits > 0)
			{
				oldData = imageStream.Strips[0][dataIndex];
				// The leftover bits are the high bits of the last byte; 2 bits give mask
				// 0b00111111, clearing pixels 16 and 17.
				mask = ~(255 << 8 - lengthInBits);
				oldData = (byte)(oldData & mask);
				imageStream.Strips[0][dataIndex] = oldData;
			}
		}

		private void ClearPixels8Bpp(int startX, int endX, int row)
		{
			PdfImageStream imageStream = this.imageData as PdfImageStream;
			// One byte per pixel, rows of width bytes with no padding.
			int index = this.width * row + startX;
			for (int i = startX; i <= endX; ++i)
			{
				imageStream.Strips[0][index++] = 0;
			}
		}

		private void ClearPixels24Bpp(int startX, int endX, int row)
		{
			PdfImageStream imageStream = this.imageData as PdfImageStream;
			// Three bytes per pixel, so each row spans width*3 bytes and every cleared pixel
			// zeroes three consecutive bytes.
			int index = this.width * 3 * row + 3 * startX;
			for (int i = startX; i <= endX; ++i)
			{
				imageStream.Strips[0][index++] = 0;
				imageStream.Strips[0][index++] = 0;
				imageStream.Strips[0][index++] = 0;
			}
		}

		private void ClearPixels32Bpp(int startX, int endX, int row)
		{
			PdfImageStream imageStream = this.imageData as PdfImageStream;
			// Four bytes per pixel, so each row spans width*4 bytes and every cleared pixel zeroes
			// four consecutive bytes.
			int index = this.width * 4 * row + 4 * startX;
			for (int i = startX; i <= endX; ++i)
			{
				imageStream.Strips[0][index++] = 0;
				imageStream.Strips[0][index++] = 0;
				imageStream.Strips[0][index++] = 0;
				imageStream.Strips[0][index++] = 0;
			}
		}
	}
}
