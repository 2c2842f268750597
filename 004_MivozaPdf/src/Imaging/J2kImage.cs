// Stand-in: the JPEG 2000 image types ContextFactory calls (once BitMiracle Jpeg2k's, not served), over
// Sdcb.SimdCodecs.Jpeg2000.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sdcb.SimdCodecs.Jpeg2000;

namespace Mivoza.Pdf.Imaging
{
	internal enum J2kColorSpace
	{
		Unknown,
		Srgb,
		Gray,
		Sycc,
		Cmyk
	}

	internal class J2kOpenOptions
	{
		/// <summary>
		/// The decoder never applies the file's colour specification, so this changes nothing.
		/// </summary>
		internal bool IgnoreColorInformation { get; set; }
	}

	internal class J2kDecodingOptions
	{
		/// <summary>
		/// The decoder always returns every component at full size.
		/// </summary>
		internal bool UpsampleComponents { get; set; }
	}

	/// <summary>
	/// A JPEG 2000 codestream or JP2 file, read from the stream's position to its end.
	/// </summary>
	internal class J2kImage : IDisposable
	{
		private readonly byte[] data;
		private readonly Jpeg2000Info info;

		internal J2kImage(Stream stream) : this(stream, null)
		{
		}

		internal J2kImage(Stream stream, J2kOpenOptions options)
		{
			MemoryStream buffer = new MemoryStream();
			stream.CopyTo(buffer);
			data = buffer.ToArray();
			info = Jpeg2000Decoder.ReadInfo(data);
		}

		internal int Width => info.Width;

		internal int Height => info.Height;

		/// <summary>
		/// The precision of each component.
		/// </summary>
		internal IReadOnlyList<int> ComponentsInfo => Enumerable.Repeat(info.BitDepth, info.Components).ToArray();

		internal J2kColorSpace ColorSpace
		{
			get
			{
				switch (info.Colour?.EnumeratedColourSpace)
				{
					case Jp2EnumeratedColourSpace.Srgb: return J2kColorSpace.Srgb;
					case Jp2EnumeratedColourSpace.Greyscale: return J2kColorSpace.Gray;
					case Jp2EnumeratedColourSpace.Sycc: return J2kColorSpace.Sycc;
					default: return J2kColorSpace.Unknown;
				}
			}
		}

		internal J2kImageData Decode(J2kDecodingOptions options)
		{
			return new J2kImageData(Jpeg2000Decoder.Decode(data, default));
		}

		public void Dispose()
		{
		}
	}

	/// <summary>
	/// The decoded samples, one entry per component.
	/// </summary>
	internal class J2kImageData
	{
		internal J2kImageData(Jpeg2000Image image)
		{
			Components = Enumerable.Range(0, image.Components).Select(c => new J2kComponent(image, c)).ToArray();
		}

		internal IReadOnlyList<J2kComponent> Components { get; }
	}

	internal class J2kComponent
	{
		private readonly Jpeg2000Image image;
		private readonly int index;

		internal J2kComponent(Jpeg2000Image image, int index)
		{
			this.image = image;
			this.index = index;
		}

		internal J2kPixels GetPixels()
		{
			return new J2kPixels(image, index);
		}
	}

	/// <summary>
	/// One component's samples, row by row.
	/// </summary>
	internal class J2kPixels
	{
		private readonly Jpeg2000Image image;
		private readonly int index;

		internal J2kPixels(Jpeg2000Image image, int index)
		{
			this.image = image;
			this.index = index;
		}

		internal int Count => image.Width * image.Height;

		internal int this[int n] => image.Samples[n * image.Components + index];
	}
}
