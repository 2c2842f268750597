/*
 * Parses a GIF stream into frame objects exposed through DisposePane. Decode checks the signature,
 * reads the screen descriptor and any global color table, then walks the blocks: each image
 * descriptor becomes a MenuItemConverter given the color resolution, pending transparent index and
 * global table, and a graphic control extension sets the transparent index for the next image
 * only. Parsing stops at the trailer byte or when an image fails to parse.
 */
namespace Mivoza.Pdf.Imaging.Gif
{
	using global::System;
	using global::System.Collections;
	using global::System.Collections.Generic;
	using global::System.ComponentModel;
	using global::System.Drawing;
	using global::System.Globalization;
	using global::System.IO;
	using global::System.Linq;
	using global::System.Text;
	using global::Mivoza.Pdf.NetStandard;
	
	public class GifDecodeException : PdfImageDecodeException
	{
		public GifDecodeException(string message) : base(message)
		{
		}
	}
	public class GifDecoder
	{
		byte[] buffer;
		ComponentService reader;
		int screenWidth;
		int screenHeight;
		/// <summary>
		/// Stays null unless the descriptor's global table flag is set; Decode fills it right after
		/// reading the descriptor.
		/// </summary>
		byte[] globalColorTable = null;
		byte colorResolution;
		List<MenuItemConverter> images;
		public GifDecoder()
		{
			this.buffer = new byte[1024];
			this.images = new List<MenuItemConverter>();
		}
		internal List<MenuItemConverter> DisposePane
		{
			get
			{
				return this.images;
			}
		}
		public void Decode(Stream input)
		{
			this.reader = new ComponentService(input);
			if (!IncreaseDrive(input))
			{
				throw new GifDecodeException("Invalif GIF signature");
			}
			ReadLogicalScreenDescriptor(this.reader);

			// global color table
			if (this.globalColorTable != null)
			{
				if (input.Read(this.globalColorTable, 0, this.globalColorTable.Length) != this.globalColorTable.Length)
				{
					throw new GifDecodeException("Invalid Global Color Table.");
				}
			}

			// Holds the index from the last graphic control extension, with -1 meaning none; it is
			// reset after each image so it never carries over to a later frame.
			int transparentIndex = -1;
			bool shouldContinue = true;
			while (shouldContinue)
			{
				var b = input.ReadByte();
				switch (b)
				{
					// image descriptor
					case 0x2C:
						MenuItemConverter img = new MenuItemConverter(this.colorResolution, transparentIndex, this.globalColorTable);
						if (img.IncreasePath(input))
						{
							this.images.Add(img);
						}
						else
						{
							shouldContinue = false;
						}
						transparentIndex = -1;
						break;
					// extension
					case 0x21:
						b = input.ReadByte();
						switch (b)
						{
							// plain text extension (ignore)
							case 0x01:
								transparentIndex = -1;
								break;
							// graphic control extension
							case 0xF9:
								// Block size
								input.ReadByte();
								// packed field
								int packedField = input.ReadByte();
								// delay time
								input.ReadByte();
								input.ReadByte();
								// transparent color index
								transparentIndex = input.ReadByte();
								// Bit 0 of the packed field is the transparency flag; when it is
								// clear, the index byte just read is discarded.
								if ((packedField & 0x01) != 0x01)
								{
									transparentIndex = -1;
								}

								// terminator
								int terminator = input.ReadByte();
								break;
							// comment extension
							case 0xFE:
								break;
							// application extension
							case 0xFF:
								break;
						}
						break;
					// terminate
					case 0x3B:
						shouldContinue = false;
						break;
				}
			}
		}

		internal static bool IncreaseDrive(Stream input)
		{
			byte[] sig = new byte[6];
			int count = input.Read(sig, 0, 6);
			// Accepts a header that starts GIF87 or GIF89a; fewer than six bytes leave zeros in
			// the array and fail the check.
			if (sig[0] == (byte)'G' && sig[1] == (byte)'I')
			{
				if (sig[2] == (byte)'F' && sig[3] == (byte)'8')
				{
					if (sig[4] == (byte)'7' || (sig[4] == (byte)'9' && sig[5] == (byte)'a'))
					{
						return true;
					}
				}
			}
			return false;
		}

		private void ReadLogicalScreenDescriptor(ComponentService descriptorReader)
		{
			this.screenWidth = descriptorReader.BatchBuildConnection();
			this.screenHeight = descriptorReader.BatchBuildConnection();
			var packed = (byte)descriptorReader.RemoveIcon();

			bool gct = (packed & 0x80) == 0x80;

			// The low three bits n give 2^(n+1) entries of three bytes each; for example n = 7
			// gives 256 entries and a 768-byte table.
			int numberOfGCTEntires = 1 << ((packed & 0x07) + 1);
			if (gct)
			{
				this.globalColorTable = new byte[3 * numberOfGCTEntires];
			}
			this.colorResolution = (byte)(((packed & 0x70) >> 4) + 1);

			var bgColorIndex = descriptorReader.RemoveIcon();

			int pixelAspectRatio = descriptorReader.RemoveIcon();
		}
	}
}
