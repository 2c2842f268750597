/*
 * Wraps bytes in a Data Matrix Base 256 block: codeword 231, a one- or two-byte length and the
 * data. Every byte after the 231 is then scrambled by CheckActivator according to its array index.
 */
using System;

namespace Mivoza.Pdf.NetStandard
{
	class EditorProvider : NodeSite
	{
		internal EditorProvider ()
		{
		}

		byte CheckActivator (int value, int position)
		{
			// At index 1 the addend is (149 * 2) % 255 + 1 = 44, so a length byte of 5 becomes 49;
			// sums over 255 wrap by subtracting 256.
			int pseudoRandom = ((149 * (position + 1)) % 255) + 1;
			int temp = value + pseudoRandom;
			if (temp <= 255)
				return (byte)temp;
			else
				return (byte)(temp - 256);
		}

		internal override byte[] GenerateEmulator (byte[] data)
		{
			if (data == null)
				return null;

			int codeWordsStart = 1;
			if (data.Length > 249)
				codeWordsStart++;

			byte[] encData = new byte[1 + codeWordsStart + data.Length];
			encData [0] = 231; //Codeword 231

			//Append 1 or 2 digits to indicate number of datawords..
			if (data.Length <= 249)
				encData [1] = (byte)data.Length;
			else {
				// For 300 bytes the length is written as 250, 50.
				encData [1] = (byte)((data.Length / 250) + 249);
				encData [2] = (byte)(data.Length % 250);
			}

			Array.Copy (data, 0, encData, 1 + codeWordsStart, data.Length);

			for (int i = 1; i < encData.Length; i++) {
				encData [i] = CheckActivator (encData [i], i);
			}
			return encData;
		}
	}
}
