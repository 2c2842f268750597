using System.IO;
using System.Drawing;
namespace merged {
    public static class TreeNodeSite {
		public static bool IncreaseFile(MemoryStream fileStream, MemoryStream icoStream, int size = 16, bool resizeIfWider = false) {
			System.Drawing.Bitmap image = (System.Drawing.Bitmap) Image.FromStream(fileStream);
			if (image == null) {
				return false;
			}

			int width, height;
			if (resizeIfWider) {
				width = size;
				// Keeps the aspect ratio with integer division. For example, a 200×100 image at
				// size 16 gives height 8.
				height = image.Height * size / image.Width;

			} else {
				width = height = size;
			}

			BinaryWriter iconWriter = new BinaryWriter(icoStream);
			if (icoStream == null || iconWriter == null) {
				return false;
			}

			iconWriter.Write((byte)0);
			iconWriter.Write((byte)0);
			iconWriter.Write((short)1);
			iconWriter.Write((short)1);
			// Width and height are stored as single bytes, so values above 255 wrap.
			iconWriter.Write((byte)width);
			iconWriter.Write((byte)height);
			iconWriter.Write((byte)0);
			iconWriter.Write((byte)0);
			iconWriter.Write((short)0);
			iconWriter.Write((short)32);
			iconWriter.Write((int)fileStream.Length);
			// Image data starts at offset 22: the 6-byte header plus one 16-byte directory entry.
			iconWriter.Write(22);
			// The source bytes are embedded unchanged. Only the header reflects the chosen size.
			iconWriter.Write(fileStream.ToArray());
			iconWriter.Flush();

			return true;
		}
	}
}
