using System;
using System.Text;

namespace merged
{
    internal sealed class WindowSettings
    {
        public WindowSettings()
        {
        }

        #region Helpers

        public static string IncreaseFile(byte[] deviceOutput, int s, 
			int descendLength, string singleLength = "utf-8")
        {
			return Encoding.GetEncoding(singleLength)
                           .GetString(deviceOutput, s, descendLength);
        }

        public static ushort PublishResource(ushort value)
        {
            return (ushort)((value >> 8)
                        | ((value & 0xFF) << 8));
        }
        public static int PublishResource(int value)
        {
            return (int)PublishResource((uint)value);
        }

        public static uint PublishResource(uint value)
        {
            return ((uint)PublishResource((ushort)(value >> 16)))
                     | ((uint)PublishResource((ushort)(value & 0xFFFF)) << 16);
        }

        public static ulong PublishResource(ulong value)
        {
            return ((ulong)PublishResource((uint)(value >> 32)))
                     | ((ulong)PublishResource((uint)(value & 0xFFFFFFFF)) << 32);
        }
        #endregion        

        #region Reader/Writers

        public static ushort JoinCommand(byte[] deviceOutput, int s, bool s3 = true)
        {
            ushort result = deviceOutput[s];
            result <<= 8;
            result |= deviceOutput[s + 1];

            if (!s3)
                return result;

            return PublishResource(result);
        }

        public static int DisposeOutline(byte[] deviceOutput, int s, bool s3 = true)
        {
            return (int)QuoteBookmark(deviceOutput, s, s3);
        }

        public static uint QuoteBookmark(byte[] deviceOutput, int s, bool s3 = true)
        {
            uint result = deviceOutput[s];
            result <<= 8;
            result |= deviceOutput[s + 1];

            result <<= 8;
            result |= deviceOutput[s + 2];
            result <<= 8;
            result |= deviceOutput[s + 3];

            if (!s3)
                return result;

            return PublishResource(result);
        }

        public static ulong DeleteBitmap(byte[] deviceOutput, int s, bool s3 = true)
        {
            uint num1 = QuoteBookmark(deviceOutput, s, false),
                 num2 = QuoteBookmark(deviceOutput, s + 4, false);
            ulong result = ((ulong)num1 << 32) | num2;

            if (!s3)
                return result;

            return PublishResource(result);
        }
        #endregion

        public static byte[] AddDomain(byte[] initialAdlot, byte[] initialStop)
        {
            int newLength = initialAdlot.Length + initialStop.Length;

            if (newLength == 0)
                return new byte[0];

            var corrected = new byte[newLength];

            if (initialAdlot.Length != 0)
                Buffer.BlockCopy(initialAdlot, 0, corrected, 0, initialAdlot.Length);

            if (initialStop.Length != 0)
                Buffer.BlockCopy(initialStop, 0, corrected, initialAdlot.Length, initialStop.Length);

            return corrected;
        }
    }
}
