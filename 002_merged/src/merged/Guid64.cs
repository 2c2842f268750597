namespace merged
{
    using System;

    /// <summary>
    /// Always holds exactly 8 bytes. Value returns the internal array itself, so writing to it
    /// changes this instance.
    /// </summary>
    internal sealed class Guid64
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="merged.Guid64"/> class with
        /// the value of another instance.
        /// </summary>
        /// <param name="other">GUID value.</param>
        public Guid64(Guid64 other) : this(other.Value) { }
        /// <summary>
        /// Initialize the guid with the first 8 bytes of an array
        /// </summary>
        /// <param name="value"></param>
        public Guid64(byte[] value)
            : this(value, 0) { }

        private byte[] bytes = new byte[8];

        /// <summary>
        /// Initialize the guid with the 8 bytes found at the given offset
        /// in the byte[] array
        /// </summary>
        /// <param name="value"></param>
        /// <param name="offset"></param>
        public Guid64(byte[] value, int offset)
        {
            if (null == value)
            {
                throw new ArgumentNullException(PartitionFactory.ToggleRegistry(31946));
            }
            if ((offset + 8) > value.Length)
            {
                throw new ArgumentException(PartitionFactory.ToggleRegistry(172120), PartitionFactory.ToggleRegistry(31946));
            }
            // A negative offset that passes the length check above is rejected here.
            if (offset < 0)
            {
                throw new ArgumentOutOfRangeException(PartitionFactory.ToggleRegistry(172155));
            }
            // Copying means later changes to the source array do not affect this instance.
            Array.Copy(value, offset, bytes, 0, 8);
        }

        /// <summary>
        /// Gets the guid value as a byte array.
        /// </summary>
        /// <value>The val.</value>
        public byte[] Value
        {
            get { return bytes; }
        }

        /// <summary>
        /// Converts the guid into a string 
        /// that represents the unique value of the guid
        /// </summary>
        public override string ToString()
        {
            return PluginSerializer.ConnectLine(Value);
        }

        /// <summary>
        /// The 16-byte result holds this value in bytes 0 to 7 and the other value in bytes 8 to
        /// 15.
        /// </summary>
        public byte[] Concat(Guid64 other)
        {
            if (null == other)
            {
                throw new ArgumentNullException(PartitionFactory.ToggleRegistry(123964));
            }
            var result = new byte[16];
            bytes.CopyTo(result, 0);
            other.Value.CopyTo(result, 8);
            return result;
        }

        /// <summary>
        /// Converts a byte array of multiple of 8 into an array 
        /// of Guid64
        /// </summary>
        /// <param name="array"></param>
        /// <returns></returns>
        public static Guid64[] FromByteArray(byte[] array)
        {
            if (null == array)
            {
                throw new ArgumentNullException(PartitionFactory.ToggleRegistry(31946));
            }
            // For example, 24 bytes yield three values. An empty array yields an empty result.
            if ((array.Length % 8) != 0)
            {
                throw new ArgumentException(PartitionFactory.ToggleRegistry(172072), PartitionFactory.ToggleRegistry(31946));
            }
            var result = new Guid64[array.Length / 8];
            for (int i = 0; i < array.Length; i += 8)
            {
                result[i / 8] = new Guid64(array, i);
            }
            return result;
        }

        /// <summary>
        /// Converts an array of Guid64 into an array of bytes
        /// </summary>
        /// <param name="array"></param>
        /// <returns></returns>
        public static byte[] ToByteArray(Guid64[] array)
        {
            if (null == array)
            {
                throw new ArgumentNullException(PartitionFactory.ToggleRegistry(172107));
            }
            // Output order matches the input order, so FromByteArray restores the same values.
            var result = new byte[array.Length * 8];
            for (int i = 0; i < array.Length; ++i)
            {
                array[i].Value.CopyTo(result, i * 8);
            }
            return result;
        }

        /// <summary>
        /// Does an XOR of a Guid64 with a long
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="long64"></param>
        /// <returns></returns>
        public static Guid64 operator ^(Guid64 guid, long long64)
        {
            return Xor(guid, long64);
        }

        /// <summary>
        /// Performs the XOR of a GUID with a 64-bit value, treating the
        /// GUID bytes as big-endian.
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="long64"></param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public static Guid64 Xor(Guid64 guid, long long64)
        {
            if (null == guid)
            {
                throw new ArgumentNullException(PartitionFactory.ToggleRegistry(123955));
            }
            // Works on a copy because ReverseBytes changes the array in place, and guid.Value is
            // the caller's internal array.
            var copy = new Guid64(guid);
            ReverseBytes(copy.Value);
            // On a little-endian host, the reversals on either side make the XOR treat the bytes
            // as big-endian. For example, XOR with 1 flips the low bit of the last byte.
            var result = new Guid64(BitConverter.GetBytes(
                               BitConverter.ToInt64(copy.Value, 0) ^ long64));

            ReverseBytes(result.Value);
            return result;
        }

        internal static void ReverseBytes(byte[] data)
        {
            // Reverses in place. With an odd length, the middle byte stays where it is.
            for (int i = 0; i < data.Length / 2; ++i)
            {
                byte temp = data[i];
                data[i] = data[data.Length - (1 + i)];
                data[data.Length - (1 + i)] = temp;
            }
        }
    }
}
