/*
 * Computes error-correction symbols by dividing data through a generator polynomial over a finite
 * field of fieldSize elements, which must be a power of two. The field is built on each call from
 * the reducing polynomial passed in. Each LoadAction builds exponent and logarithm tables,
 * multiplies out the generator, then runs the data through a shift-register division. The short
 * overload repeats the byte one for symbols wider than eight bits, and nothing is cached between
 * calls.
 */
using System.Runtime.CompilerServices;
using Mivoza.Pdf.Graphics;

namespace Mivoza.Pdf.NetStandard
{
	internal class DialogScope
	{
		/// <summary>
		/// Protected, so it is never created directly; all the work is in static methods.
		/// </summary>
		protected DialogScope()
		{
		}
		/// <summary>
		/// Multiplies through the tables: with fieldSize 256, 3·7 looks up exp[(log 3 + log 7) %
		/// 255]. Zero has no logarithm, so it returns 0 first. The modulus also absorbs the log of
		/// 1, which the table loop finally sets to fieldSize - 1 instead of 0.
		/// </summary>
		private static int Multiply(int first, int second, int[] logTable, int[] expTable, int fieldSize)
		{
			if (first == 0 || second == 0)
			{
				return 0;
			}
			return expTable[(logTable[first] + logTable[second]) % (fieldSize - 1)];
		}
		public static byte[] LoadAction(byte[] data, int eccLength, int fieldSize, int polynomial)
		{
			return DialogScope.LoadAction(data, data.Length, eccLength, fieldSize, polynomial);
		}
		public static byte[] LoadAction(byte[] data, int dataLength, int eccLength, int fieldSize, int polynomial)
		{
			int i;
			int j;
			int feedback;
			int[] logTable = new int[fieldSize];
			int[] expTable = new int[fieldSize];
			// This placeholder is never read, because Multiply returns early whenever an operand
			// is zero.
			logTable[0] = 1 - fieldSize;
			expTable[0] = 1;
			i = 1;
			while (i < fieldSize)
			{
				// Doubling is multiplication by x. When the value reaches fieldSize, XOR with the
				// polynomial reduces it: with fieldSize 256 and polynomial 285, 128·2 = 256
				// becomes 256 ^ 285 = 29.
				expTable[i] = expTable[i - 1] * 2;
				if (expTable[i] >= fieldSize)
				{
					expTable[i] = (expTable[i] ^ polynomial);
				}
				logTable[expTable[i]] = i;
				i++;
			}
			int[] generator = new int[eccLength + 1];
			generator[0] = 1;
			i = 1;
			while (i <= eccLength)
			{
				generator[i] = 0;
				i++;
			}
			i = 1;
			// Multiplies the generator by (x + exp[i]) for i = 1..eccLength, storing coefficients
			// lowest power first. For eccLength 2 and fieldSize 256, [1,0,0] becomes [2,1,0] after
			// i = 1, then [8,6,1] after i = 2, which is x² + 6x + 8.
			while (i <= eccLength)
			{
				generator[i] = generator[i - 1];
				j = i - 1;
				while (j >= 1)
				{
					generator[j] = (generator[j - 1] ^ DialogScope.Multiply(generator[j], expTable[i], logTable, expTable, fieldSize));
					j--;
				}
				generator[0] = DialogScope.Multiply(generator[0], expTable[i], logTable, expTable, fieldSize);
				i++;
			}
			byte[] result = new byte[eccLength + 1];
			// result[0] holds the highest remainder coefficient, and XOR with the next data symbol
			// gives the feedback. Data symbols must be below fieldSize, or the log lookup goes out
			// of range. result[eccLength] is never written, so it stays 0 and shifts a zero into
			// the last used slot. An eccLength of 0 returns a single 0.
			for (i = 0; i < dataLength; i++)
			{
				feedback = ((int)result[0] ^ (int)data[i]);
				for (j = 0; j < eccLength; j++)
				{
					result[j] = (byte)((int)result[j + 1] ^ DialogScope.Multiply(feedback, generator[eccLength - j - 1], logTable, expTable, fieldSize));
				}
			}
			return result;
		}
		/// <summary>
		/// Uses the same steps as the byte overload, for fields larger than 256. The results are
		/// cast to short, so symbols must stay below 32768.
		/// </summary>
		public static short[] LoadAction(short[] data, int dataLength, int eccLength, int fieldSize, int polynomial)
		{
			int i;
			int j;
			int feedback;
			int[] logTable = new int[fieldSize];
			int[] expTable = new int[fieldSize];
			logTable[0] = 1 - fieldSize;
			expTable[0] = 1;
			i = 1;
			while (i < fieldSize)
			{
				expTable[i] = expTable[i - 1] * 2;
				if (expTable[i] >= fieldSize)
				{
					expTable[i] = (expTable[i] ^ polynomial);
				}
				logTable[expTable[i]] = i;
				i++;
			}
			int[] generator = new int[eccLength + 1];
			generator[0] = 1;
			i = 1;
			while (i <= eccLength)
			{
				generator[i] = 0;
				i++;
			}
			i = 1;
			while (i <= eccLength)
			{
				generator[i] = generator[i - 1];
				j = i - 1;
				while (j >= 1)
				{
					generator[j] = (generator[j - 1] ^ DialogScope.Multiply(generator[j], expTable[i], logTable, expTable, fieldSize));
					j--;
				}
				generator[0] = DialogScope.Multiply(generator[0], expTable[i], logTable, expTable, fieldSize);
				i++;
			}
			short[] result = new short[eccLength + 1];
			for (i = 0; i < dataLength; i++)
			{
				feedback = ((int)result[0] ^ (int)data[i]);
				for (j = 0; j < eccLength; j++)
				{
					result[j] = (short)((int)result[j + 1] ^ DialogScope.Multiply(feedback, generator[eccLength - j - 1], logTable, expTable, fieldSize));
				}
			}
			return result;
		}
	}
}
