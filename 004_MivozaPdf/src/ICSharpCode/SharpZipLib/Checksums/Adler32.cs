/*
 * Computes the Adler-32 checksum, which keeps two sums modulo 65521: the low sum adds each byte,
 * and the high sum adds each new low sum. The result packs them as high << 16 | low. Update
 * continues from a previous checksum, so data can be fed in pieces.
 */
namespace ICSharpCode.SharpZipLib.Checksums
{
	sealed class Adler32
	{
		const int BASE = 65521;

		/// <summary>
		/// Bytes summed between modulo reductions. 5552 is the longest run for which the high sum
		/// cannot overflow 32 bits, as in zlib.
		/// </summary>
		const int NMAX = 5552;

		internal long Update(long adler, byte[] buf, int index, int len)
		{
			if (buf == null) {
				// 1 is the Adler-32 starting value, so a null buffer yields the checksum of no
				// data.
				return 1L;
			}
			long num = adler & 65535L;
			long num2 = adler >> 16 & 65535L;
			while (len > 0) {
				int num3 = (len >= NMAX) ? NMAX : len;
				len -= num3;
				// Sixteen bytes are handled per pass; the tail loop below takes the remaining 0 to
				// 15.
				while (num3 >= 16) {
					num += (long)((int)buf[index++] & 255);
					num2 += num;
					num += (long)((int)buf[index++] & 255);
					num2 += num;
					num += (long)((int)buf[index++] & 255);
					num2 += num;
					num += (long)((int)buf[index++] & 255);
					num2 += num;
					num += (long)((int)buf[index++] & 255);
					num2 += num;
					num += (long)((int)buf[index++] & 255);
					num2 += num;
					num += (long)((int)buf[index++] & 255);
					num2 += num;
					num += (long)((int)buf[index++] & 255);
					num2 += num;
					num += (long)((int)buf[index++] & 255);
					num2 += num;
					num += (long)((int)buf[index++] & 255);
					num2 += num;
					num += (long)((int)buf[index++] & 255);
					num2 += num;
					num += (long)((int)buf[index++] & 255);
					num2 += num;
					num += (long)((int)buf[index++] & 255);
					num2 += num;
					num += (long)((int)buf[index++] & 255);
					num2 += num;
					num += (long)((int)buf[index++] & 255);
					num2 += num;
					num += (long)((int)buf[index++] & 255);
					num2 += num;
					num3 -= 16;
				}
				if (num3 != 0) {
					do {
						num += (long)((int)buf[index++] & 255);
						num2 += num;
					} while (--num3 != 0);
				}
				num %= BASE;
				num2 %= BASE;
			}
			// For example, starting from 1 with the single byte 97, the low sum is 98 and the high
			// sum is 98, giving 0x00620062.
			return num2 << 16 | num;
		}
	}
}
