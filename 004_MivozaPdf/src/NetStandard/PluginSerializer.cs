// Reed-Solomon error correction of the DataMatrix barcode; missing from the tree, written from its
// caller (PdfDataMatrixBarcode.AddErrorCorrection) and the ECC 200 rule: the generator polynomial
// has the roots 2^1 .. 2^n of the Galois field built on the given primitive polynomial.
namespace Mivoza.Pdf.NetStandard
{
	static class PluginSerializer
	{
		/// <summary>
		/// Error correction codewords of the whole data; see the overload below.
		/// </summary>
		internal static byte[] CheckActivator (byte[] data, int ecLength, int fieldSize, int polynomial)
		{
			return CheckActivator (data, data.Length, ecLength, fieldSize, polynomial);
		}

		/// <summary>
		/// Computes the ecLength error correction codewords of the first dataLength bytes. The
		/// array returned holds one more element, the division's scratch slot, which is zero.
		/// </summary>
		internal static byte[] CheckActivator (byte[] data, int dataLength, int ecLength, int fieldSize, int polynomial)
		{
			int[] log = new int[fieldSize];
			int[] alog = new int[fieldSize];
			alog[0] = 1;
			for (int i = 1; i < fieldSize; i++) {
				alog[i] = alog[i - 1] * 2;
				if (alog[i] >= fieldSize)
					alog[i] ^= polynomial;
			}
			for (int i = 0; i < fieldSize - 1; i++)
				log[alog[i]] = i;

			// Generator polynomial coefficients, lowest degree first; the leading 1 is implied.
			int[] generator = new int[ecLength + 1];
			generator[0] = 1;
			for (int i = 1; i <= ecLength; i++) {
				generator[i] = generator[i - 1];
				for (int j = i - 1; j >= 1; j--)
					generator[j] = generator[j - 1] ^ Multiply (generator[j], alog[i], log, alog, fieldSize);
				generator[0] = Multiply (generator[0], alog[i], log, alog, fieldSize);
			}

			int[] remainder = new int[ecLength + 1];
			for (int i = 0; i < dataLength; i++) {
				int k = remainder[0] ^ data[i];
				for (int j = 0; j < ecLength; j++)
					remainder[j] = remainder[j + 1] ^ Multiply (k, generator[ecLength - j - 1], log, alog, fieldSize);
			}

			byte[] result = new byte[ecLength + 1];
			for (int i = 0; i <= ecLength; i++)
				result[i] = (byte)remainder[i];
			return result;
		}

		static int Multiply (int a, int b, int[] log, int[] alog, int fieldSize)
		{
			if (a == 0 || b == 0)
				return 0;
			return alog[(log[a] + log[b]) % (fieldSize - 1)];
		}
	}
}
