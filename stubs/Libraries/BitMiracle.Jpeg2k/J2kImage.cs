// Stand-in for BitMiracle.Jpeg2k (not served): the JPEG 2000 types that 004's ContextFactory calls,
// handed on to Sdcb.SimdCodecs.Jpeg2000.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sdcb.SimdCodecs.Jpeg2000;

namespace BitMiracle.Jpeg2k
{
	/// <summary>
	/// The decoder handed on to needs no licence: the key is only kept.
	/// </summary>
	public static class LicenseManager
	{
		public static string Key { get; private set; }

		public static void SetLicense(string key, string owner)
		{
			Key = key;
		}
	}

	public enum J2kColorSpace
	{
		Unknown,
		Srgb,
		Gray,
		Sycc,
		Cmyk
	}

	public class J2kOpenOptions
	{
		/// <summary>
		/// The decoder never applies the file's colour specification, so this changes nothing.
		/// </summary>
		public bool IgnoreColorInformation { get; set; }
	}

	public class J2kDecodingOptions
	{
		/// <summary>
		/// The decoder always returns every component at full size.
		/// </summary>
		public bool UpsampleComponents { get; set; }
	}

	/// <summary>
	/// A JPEG 2000 codestream or JP2 file, read from the stream's position to its end.
	/// </summary>
	public class J2kImage : IDisposable
	{
		private readonly byte[] data;
		private readonly Jpeg2000Info info;

		public J2kImage(Stream stream) : this(stream, null)
		{
		}

		public J2kImage(Stream stream, J2kOpenOptions options)
		{
			MemoryStream buffer = new MemoryStream();
			stream.CopyTo(buffer);
			data = buffer.ToArray();
			info = Jpeg2000Decoder.ReadInfo(data);
		}

		public int Width => info.Width;

		public int Height => info.Height;

		/// <summary>
		/// The precision of each component.
		/// </summary>
		public IReadOnlyList<int> ComponentsInfo => Enumerable.Repeat(info.BitDepth, info.Components).ToArray();

		public J2kColorSpace ColorSpace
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

		public J2kImageData Decode(J2kDecodingOptions options)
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
	public class J2kImageData
	{
		public J2kImageData(Jpeg2000Image image)
		{
			Components = Enumerable.Range(0, image.Components).Select(c => new J2kComponent(image, c)).ToArray();
		}

		public IReadOnlyList<J2kComponent> Components { get; }
	}

	public class J2kComponent
	{
		private readonly Jpeg2000Image image;
		private readonly int index;

		public J2kComponent(Jpeg2000Image image, int index)
		{
			this.image = image;
			this.index = index;
		}

		public J2kPixels GetPixels()
		{
			return new J2kPixels(image, index);
		}
	}

	/// <summary>
	/// One component's samples, row by row.
	/// </summary>
	public class J2kPixels
	{
		private readonly Jpeg2000Image image;
		private readonly int index;

		public J2kPixels(Jpeg2000Image image, int index)
		{
			this.image = image;
			this.index = index;
		}

		public int Count => image.Width * image.Height;

		public int this[int n] => image.Samples[n * image.Components + index];
	}
}
