/*
 * Computes Reed-Solomon check symbols over a Galois field with fieldSize elements. Each Encode
 * builds exponent and log tables from the primitive polynomial, then multiplies out a generator
 * polynomial of degree eccCount. It then divides the data by that generator through a shift
 * register, whose contents are returned as the remainder. The byte and short overloads differ only
 * in how wide their stored values are.
 */
namespace Mivoza.Pdf.NetStandard
{
    class ReedSolomonEncoder
    {
        protected ReedSolomonEncoder()
        {

        }

        /// <summary>
        /// Multiplies two field elements through their logs as exp[(log a + log b) mod (fieldSize -
        /// 1)]. Zero has no log, which is why zero operands return early. In a 256-element field,
        /// 2*2 gives exp[1+1] = 4.
        /// </summary>
        private static int Multiply(int first, int second, int[] logTable, int[] expTable, int fieldSize)
        {
            if (first == 0 || second == 0)
                return 0;
            else
                return expTable[(logTable[first] + logTable[second]) % (fieldSize - 1)];
        }

        public static byte[] Encode(byte[] data, int eccCount,
                                                         int fieldSize, int primitive)
        {
            return Encode(data, data.Length, eccCount, fieldSize, primitive);
        }

        public static byte[] Encode(byte[] data, int dataLength,
                                                         int eccCount, int fieldSize, int primitive)
        
        {
            int[] logTable = new int[fieldSize];
            int[] expTable = new int[fieldSize];

            logTable[0] = 1 - fieldSize;
            expTable[0] = 1;

            int i;
            for (i = 1; i < fieldSize; i++)
            {
                // Each step multiplies by 2. When the value reaches fieldSize, the XOR with
                // primitive has to clear that top bit to bring the value back into range.
                expTable[i] = expTable[i - 1] * 2;
                if (expTable[i] >= fieldSize)
                    expTable[i] = expTable[i] ^ primitive;
                // For a primitive polynomial the last pass stores exp[fieldSize-1] = 1, so log 1
                // becomes fieldSize-1, which the modulo in Multiply treats as 0.
                logTable[expTable[i]] = i;
            }

            int[] generator = new int[eccCount + 1];
            generator[0] = 1;

            for (i = 1; i <= eccCount; i++)
            {
                generator[i] = 0;
            }

            int j;
            // Round i multiplies the polynomial by (x + expTable[i]), where generator[k] is the
            // coefficient of x^k. For eccCount 1 the result is {2, 1}, which is x + 2.
            for (i = 1; i <= eccCount; i++)
            {
                generator[i] = generator[i - 1];
                for (j = i - 1; j >= 1; j--)
                    generator[j] = generator[j - 1] ^ Multiply(generator[j], expTable[i], logTable, expTable, fieldSize);
                generator[0] = Multiply(generator[0], expTable[i], logTable, expTable, fieldSize);
            }

            // The extra last slot is only read as the value shifted into the top and is never
            // written, so it stays 0.
            byte[] ecc = new byte[eccCount + 1];

            // ecc[0] holds the highest remainder term. Feeding the data in and shifting down
            // leaves the remainder of the data times x^eccCount, divided by the generator, in
            // ecc[0..eccCount-1]. With generator {2,1} and data {1}, feedback 1 gives ecc[0] = 2.
            for (i = 0; i < dataLength; i++)
            {
                int feedback = ecc[0] ^ data[i];

                for (j = 0; j < eccCount; j++)
                    ecc[j] = (byte)(ecc[j + 1] ^
                        Multiply(feedback, generator[eccCount - j - 1], logTable, expTable, fieldSize));
            }

            return ecc;
        }

        /// <summary>
        /// Uses the same algorithm but stores values as short, so fields with more than 256
        /// elements keep their full values.
        /// </summary>
        public static short[] Encode(short[] data, int dataLength, int eccCount, 
            int fieldSize, int primitive)
        {
            int[] logTable = new int[fieldSize];
            int[] expTable = new int[fieldSize];

            logTable[0] = 1 - fieldSize;
            expTable[0] = 1;

            int i;
            for (i = 1; i < fieldSize; i++)
            {
                expTable[i] = expTable[i - 1] * 2;
                if (expTable[i] >= fieldSize)
                    expTable[i] = expTable[i] ^ primitive;
                logTable[expTable[i]] = i;
            }

            int[] generator = new int[eccCount + 1];
            generator[0] = 1;

            for (i = 1; i <= eccCount; i++)
            {
                generator[i] = 0;
            }

            int j;
            for (i = 1; i <= eccCount; i++)
            {
                generator[i] = generator[i - 1];
                for (j = i - 1; j >= 1; j--)
                    generator[j] = generator[j - 1] ^ Multiply(generator[j], expTable[i], logTable, expTable, fieldSize);
                generator[0] = Multiply(generator[0], expTable[i], logTable, expTable, fieldSize);
            }

            short[] ecc = new short[eccCount + 1];

            for (i = 0; i < dataLength; i++)
            {
                int feedback = ecc[0] ^ data[i];

                for (j = 0; j < eccCount; j++)
                    ecc[j] = (short)(ecc[j + 1] ^
                        Multiply(feedback, generator[eccCount - j - 1], logTable, expTable, fieldSize));
            }

            return ecc;
        }
    }
}
