/*
 * Converts bytes into Data Matrix ASCII-mode codewords. Each pair of adjacent digits becomes 130
 * plus its value, other bytes below 127 become the byte plus 1, and the rest become 235 followed
 * by the byte minus 127. For "12A" the output is 142, 66.
 */
using Mivoza.Pdf.Graphics;
using System.IO;

namespace Mivoza.Pdf.NetStandard
{
	class AssemblyService : NodeSite
	{
		internal AssemblyService ()
		{

		}

		internal override byte[] GenerateEmulator (byte[] data)
		{
			if (data == null)
				return null;

			MemoryStream ms = new MemoryStream ();
			for (int i = 0; i < data.Length; i++) {
				if (data [i] < 127) {
					bool special = false;
					if ((data [i] >= '0')
						 && (data [i] <= '9'))//Two digits special encoder
						 {
						if ((i + 1) < data.Length) {
							if ((data [i + 1] >= '0')
								 && (data [i + 1] <= '9')) {
								byte code = (byte)(130 + (((byte)data [i] - 48) * 10) + ((byte)data [i + 1] - 48));
								ms.WriteByte (code);
								i++;
								special = true;
							}
						}
					}

					if (special == false) {
						ms.WriteByte ((byte)(data [i] + 1));
					}
				} else {
					ms.WriteByte (235);
					ms.WriteByte ((byte)(data [i] - 128 + 1));
				}
			}

			return ms.ToArray ();
		}
	}
}
