/*
 * Decodes an image from the given stream with Image.FromStream.
 */
using System.Drawing;
using System.IO;

namespace merged {
	public static class DialogResolver {
		public static Image ToggleRegistry (Stream a)
		{
			return Image.FromStream (a);
		}
	}
}
