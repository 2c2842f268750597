/*
 * Extension method that writes the whole byte array to the stream.
 */
using System.IO;

namespace merged {
	public static class DriveDesigner {
		public static void ToggleRegistry (this Stream a, byte[] b)
		{
			a.Write (b, 0, b.Length);
		}
	}
}
