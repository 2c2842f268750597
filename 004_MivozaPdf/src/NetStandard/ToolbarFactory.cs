/*
 * Packs ASCII digits two at a time into codewords of 130 plus the pair's value, putting a '0' in
 * front when the count is odd. "123" becomes "0123" and then 131, 153.
 */
using System;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.NetStandard
{
	class ToolbarFactory : NodeSite
	{
		internal ToolbarFactory ()
		{
		}

		internal override byte[] GenerateEmulator (byte[] data)
		{
			if (data == null)
				return null;

			byte[] encodationData = data;
			if (data.Length % 2 == 1) {
				encodationData = new byte[data.Length + 1];
				encodationData [0] = (byte)'0';
				Array.Copy (data, 0, encodationData, 1, data.Length);
			}

			byte[] encData = new byte[encodationData.Length / 2];

			// Any non-digit throws. The reported position counts within the padded data, so for
			// odd-length input it is one more than the position in the original.
			for (int i = 0; i < encData.Length; i++) {
				if ((encodationData [2 * i] < '0')
					 || (encodationData [2 * i] > '9')) {
					throw new PdfBarcodeException ("Data can not be encoded using DataMatrix Numeric encoding because it contains an invalid character in position " + ((2 * i)).ToString ());
				}
				if ((encodationData [(2 * i) + 1] < '0')
					 || (encodationData [(2 * i) + 1] > '9')) {
					throw new PdfBarcodeException ("Data can not be encoded using DataMatrix Numeric encoding because it contains an invalid character in position " + ((2 * i) + 1).ToString ());
				}

				encData [i] = (byte)(((encodationData [2 * i] - 48) * 10) + (encodationData [(2 * i) + 1] - 48) + 130);
			}

			return encData;
		}
	}
}
