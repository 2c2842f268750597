using System;
using System.Collections.Generic;
using System.Linq;
using merged;

namespace BitmapSourceExtension {
    /// <summary>
    /// Represents a 64 bit message ID stored as 8 bytes.
    /// </summary>
    internal sealed class MessageId64
    {
    /// <summary>
    /// Copy constructor. Creates message ID by value from given message ID.
    /// </summary>
    /// <param name="value">Message ID to copy</param>
    public MessageId64(MessageId64 value) : this(value.value) { }

        /// <summary>
    /// Creates message ID from byte array.
    /// </summary>
    /// <param name="value">Array to be converted</param>
    public MessageId64(byte[] value) : this(value, 0) { }

        /// <summary>
        /// Represents the value of the message ID in the memory. Its length is always equal to 8.
        /// </summary>
        private byte[] value = new byte[8];

        /// <summary>
        /// More general constructor which creates message ID from 8 bytes of the array, from index offset.
        /// </summary>
        /// <param name="value">Array which contains message ID inside</param>
        /// <param name="offset">Index to the byte representing message ID inside the array</param>
        public MessageId64(byte[] value, int offset)
        {
            // The eight bytes are copied, so later changes to the source array do not affect this
            // ID.
            if (value == null) throw new ArgumentNullException(CommonLanguage.VALUE);

            // Eight bytes are needed from offset. A negative offset is only reported as out of
            // range when this length check passes.
            if (offset + 8 > value.Length) throw new ArgumentException(CommonLanguage.MESSAGE_INVALIDTHREAD, CommonLanguage.VALUE);

            if (offset < 0) throw new ArgumentOutOfRangeException(CommonLanguage.MESSAGE_OFFSET_CANNOT_BE_NEGATIVE);

            Array.Copy(value, offset, this.value, 0, 8);
        }

    /// <summary>
        /// Returns value of message ID as a byte array.
        /// </summary>
        /// <returns>Message ID as a byte array.</returns>
        public byte[] Value => value;

    /// <summary>
        /// Returns value of message ID as a string.
        /// </summary>
        /// <returns>Value as a string.</returns>
        public override string ToString()
        {
            return StreamProvider.ToHexString(this.Value);
        }

    /// <summary>
        /// Joins this message ID and value into one array.
        /// </summary>
        /// <returns>16 byte array holding both values.</returns>
        /// <param name="value">Message ID to append to this message ID.</param>
        public byte[] Concat(MessageId64 value)
        {
            if (value == null) throw new ArgumentNullException(CommonLanguage.MEMORY);
            
            // Layout: this ID fills bytes 0 to 7 and the argument fills bytes 8 to 15.
            var buff = new byte[16];
            this.value.CopyTo(buff, 0);
            value.Value.CopyTo(buff, 8);

            return buff;
        }

        /// <summary>
        /// Converts the array to the array of message IDs.
        /// </summary>
        /// <returns>The array of message IDs.</returns>
        /// <param name="value">Array of bytes.</param>
        public static MessageId64[] FromBytes(byte[] value)
        {
            if (value == null) throw new ArgumentNullException(CommonLanguage.VALUE);
            // Empty input passes and gives an empty array. For example, 24 bytes give three IDs.
            if (value.Length % 8 != 0) throw new ArgumentException(CommonLanguage.MESSAGE_INVALID_LEN_MULTIPLE_OF, CommonLanguage.VALUE);

            var buff = new MessageId64[value.Length / 8];
            for (var i = 0; i < value.Length; i+=8) buff[i / 8] = new MessageId64(value, i);

            return buff;
        }

        /// <summary>
        /// Converts the array of message IDs to byte array.
        /// </summary>
        /// <returns>Byte array.</returns>
        /// <param name="messageIds">Array of message IDs.</param>
        public static byte[] ToBytes(MessageId64[] messageIds)
        {
            if (messageIds == null) throw new ArgumentNullException(CommonLanguage.IDS);

            var buff = new byte[messageIds.Length * 8];
            // A null element throws NullReferenceException.
            for (var i = 0; i < messageIds.Length; i++) messageIds[i].Value.CopyTo(buff, i * 8);

            return buff;
        }

        public static MessageId64 operator ^(MessageId64 messageId64, long encryptedMessageId)
        {
            return Xor(messageId64, encryptedMessageId);
        }

        public static MessageId64 Xor(MessageId64 messageId64, long encryptedMessageId)
        {
            if(messageId64 == null) throw new ArgumentNullException(CommonLanguage.MESSAGEIDENT);

            // Works on a copy because ReverseBytes mutates the array that Value exposes.
            var buff = new MessageId64(messageId64);
            // The reversal always happens. On a little-endian host it makes the stored bytes read
            // as a big-endian long, and the result is reversed back. Example: bytes 00 to 01 XOR 3
            // give 00 to 02.
            ReverseBytes(buff.Value);
            var result = new MessageId64(BitConverter.GetBytes(BitConverter.ToInt64(buff.Value, 0) ^ encryptedMessageId));
            ReverseBytes(result.Value);

            return result;
        }

    /// <summary>
        /// Reverses the order of bytes in place.
        /// </summary>
        /// <param name="value">Value to invert.</param>
        internal static void ReverseBytes(byte[] value)
        {
            // An odd-length array keeps its middle byte in place.
            for(int i = 0; i < value.Length/2; i++)
            {
                var tmp = value[i];
                value[i] = value[value.Length-1-i];
                value[value.Length-1-i] = tmp;
            }
        }
    }
}
