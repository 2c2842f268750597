// Stand-in for ExifLib (not served): reads the Exif tags of a JPEG (or a bare TIFF) file: the APP1
// "Exif" segment, its TIFF header, IFD0 and the Exif sub-IFD.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace ExifLib
{
	public enum ExifTags : ushort
	{
		Model = 0x0110,
		Orientation = 0x0112,
		DateTime = 0x0132,
		ExifIFDPointer = 0x8769,
		DateTimeOriginal = 0x9003,
		DateTimeDigitized = 0x9004,
		PixelXDimension = 0xA002,
		PixelYDimension = 0xA003,
		LensModel = 0xA434,
	}

	public class ExifLibException : Exception
	{
		public ExifLibException (string message) : base (message) { }
		public ExifLibException (string message, Exception inner) : base (message, inner) { }
	}

	public sealed class ExifReader : IDisposable
	{
		readonly Stream stream;
		readonly bool ownsStream;
		readonly Dictionary<ushort, object> tags = new Dictionary<ushort, object> ();

		public ExifReader (string fileName) : this (File.OpenRead (fileName), true) { }

		public ExifReader (Stream stream) : this (stream, false) { }

		ExifReader (Stream stream, bool ownsStream)
		{
			this.stream = stream;
			this.ownsStream = ownsStream;
			try {
				Parse ();
			} catch (EndOfStreamException e) {
				Dispose ();
				throw new ExifLibException ("Unexpected end of the image data", e);
			}
		}

		public bool GetTagValue<T> (ExifTags tag, out T result)
		{
			result = default (T);
			if (!tags.TryGetValue ((ushort) tag, out var value))
				return false;
			try {
				if (typeof (T) == typeof (DateTime)) {
					if (!DateTime.TryParseExact (value as string, "yyyy:MM:dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
						return false;
					result = (T) (object) date;
				} else if (typeof (T) == typeof (string)) {
					result = (T) (object) value.ToString ();
				} else {
					result = (T) Convert.ChangeType (value, typeof (T), CultureInfo.InvariantCulture);
				}
				return true;
			} catch (InvalidCastException) {
				return false;
			}
		}

		void Parse ()
		{
			var data = ReadAll ();
			int tiff;
			if (data.Length > 4 && data [0] == 0xFF && data [1] == 0xD8)
				tiff = FindExifSegment (data);
			else if (data.Length > 4 && (data [0] == 'I' || data [0] == 'M'))
				tiff = 0;
			else
				throw new ExifLibException ("File is not a valid JPEG");
			if (tiff < 0)
				throw new ExifLibException ("Unable to locate EXIF content");

			bool little = data [tiff] == 'I';
			int ifd0 = (int) U32 (data, tiff + 4, little);
			var exifIfd = ReadIfd (data, tiff, tiff + ifd0, little);
			if (exifIfd > 0)
				ReadIfd (data, tiff, tiff + exifIfd, little);
		}

		byte [] ReadAll ()
		{
			var buffer = new MemoryStream ();
			stream.CopyTo (buffer);
			return buffer.ToArray ();
		}

		static int FindExifSegment (byte [] data)
		{
			int i = 2;
			while (i + 4 <= data.Length && data [i] == 0xFF) {
				int marker = data [i + 1];
				int length = (data [i + 2] << 8) | data [i + 3];
				if (marker == 0xE1 && i + 10 <= data.Length && Encoding.ASCII.GetString (data, i + 4, 4) == "Exif")
					return i + 10;
				if (marker == 0xDA)
					break;
				i += 2 + length;
			}
			return -1;
		}

		/// <summary>Reads one IFD's entries into the tag table; returns the Exif sub-IFD's offset, or 0.</summary>
		int ReadIfd (byte [] data, int tiff, int at, bool little)
		{
			if (at + 2 > data.Length)
				throw new EndOfStreamException ();
			int count = U16 (data, at, little);
			int exif = 0;
			for (int n = 0; n < count; n++) {
				int e = at + 2 + n * 12;
				if (e + 12 > data.Length)
					throw new EndOfStreamException ();
				ushort tag = (ushort) U16 (data, e, little);
				int type = U16 (data, e + 2, little);
				int items = (int) U32 (data, e + 4, little);
				int size = items * TypeSize (type);
				int valueAt = size <= 4 ? e + 8 : tiff + (int) U32 (data, e + 8, little);
				if (valueAt < 0 || valueAt + size > data.Length)
					continue;
				object value;
				switch (type) {
				case 2: value = Encoding.ASCII.GetString (data, valueAt, Math.Max (0, size)).TrimEnd ('\0'); break;
				case 3: value = (ushort) U16 (data, valueAt, little); break;
				case 4: value = U32 (data, valueAt, little); break;
				case 5: value = (double) U32 (data, valueAt, little) / Math.Max (1u, U32 (data, valueAt + 4, little)); break;
				default: value = null; break;
				}
				if (value == null)
					continue;
				tags [tag] = value;
				if (tag == (ushort) ExifTags.ExifIFDPointer)
					exif = (int) Convert.ToUInt32 (value);
			}
			return exif;
		}

		static int TypeSize (int type)
		{
			switch (type) {
			case 3: case 8: return 2;
			case 4: case 9: case 11: return 4;
			case 5: case 10: case 12: return 8;
			default: return 1;
			}
		}

		static int U16 (byte [] d, int i, bool little) => little ? d [i] | (d [i + 1] << 8) : (d [i] << 8) | d [i + 1];

		static uint U32 (byte [] d, int i, bool little) => little
			? (uint) (d [i] | (d [i + 1] << 8) | (d [i + 2] << 16) | (d [i + 3] << 24))
			: (uint) ((d [i] << 24) | (d [i + 1] << 16) | (d [i + 2] << 8) | d [i + 3]);

		public void Dispose ()
		{
			if (ownsStream)
				stream.Dispose ();
		}
	}
}
