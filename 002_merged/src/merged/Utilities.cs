using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Collections.Generic;

namespace merged
{

    internal static class Utilities
    {
        /// <summary>
        /// Converts an unsigned integer to its big-endian byte representation.
        /// </summary>
        /// <returns>Byte array representing <paramref name="value"/>.</returns>
        /// <param name="value">Integer to convert.</param>
        public static byte[] ToBytes(uint value)
        {
            // BitConverter emits bytes in host order, so little-endian hosts need a reversal to
            // give big-endian output. For example, 0x01020304 becomes {01, 02, 03, 04}.
            byte[] bytes = BitConverter.GetBytes(value);
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }
            return bytes;
        }
        /// <summary>
        /// Converts big-endian bytes into an unsigned integer.
        /// </summary>
        /// <returns>The unsigned integer.</returns>
        /// <param name="bytes">Input bytes as a byte array.</param>
        public static uint ToUInt32(byte[] bytes)
        {
            // The caller's array is reversed in place on little-endian hosts and stays reversed
            // after the call. Passing the same array twice gives different results. A longer array
            // is reversed whole, so the value then comes from its last four bytes.
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }
            return BitConverter.ToUInt32(bytes, 0);
        }

        /// <summary>
        /// Decodes a sequence of bytes and returns the result as a list.
        /// </summary>
        /// <returns>Data as a list of objects.</returns>
        /// <param name="bytes">Byte array representing a sequence of bytes.</param>
        public static List<object> ParseList(byte[] bytes)
        {
            object result = null;
            try
            {
                result = NodeAttribute.ToggleRegistry(bytes, 0);

            }
            catch (Exception exc)
            {
                // Any decoding failure is logged and replaced with a USBMessageException. The
                // message carries only the original exception's type name.
                Log.Error(PartitionFactory.ToggleRegistry(171795), exc);
                throw new USB.USBMessageException(string.Format(PartitionFactory.ToggleRegistry(171820),
                                                     exc.GetType()), false);
            }
            // A decoded value that is not a List<object> yields null rather than an exception.
            return result as List<object>;
        }

        /// <summary>
        /// Determines whether the collection contains the value, ignoring case.
        /// </summary>
        /// <param name="collection">Collection.</param>
        /// <param name="value">Value to look for.</param>
        public static bool ContainsIgnoreCase(this IEnumerable<string> collection, string value)
        {
            // An empty collection gives false. A null element throws, because Equals is called on
            // it.
            return collection.Any(x => x.Equals(value, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Invokes an action, retrying it after access and I/O errors.
        /// </summary>
        /// <param name="action">Method to try and re-run.</param>
        public static void Retry(Action action)
        {
            Retry(action, new List<Type>
                                   {
                    typeof(UnauthorizedAccessException),
                    typeof(IOException)
                                   }, 5);
        }

        /// <summary>
        /// The retries argument counts extra attempts. With 5, the action can run up to six times,
        /// with one second between attempts.
        /// </summary>
        public static void Retry(Action action, List<Type> retryOn, int retries = 5)
        {
            try
            {
                action();
            }
            catch (OperationCanceledException)
            {
                // Cancellation always propagates immediately, even if its type appears in retryOn.
                throw;
            }
            catch (Exception e)
            {
                if (retries <= 0)
                    throw;
                // Subclasses match too, so listing IOException also retries FileNotFoundException.
                if (retryOn.Any(x => x == e.GetType() || e.GetType().IsSubclassOf(x)))
                {
                    Thread.Sleep(1000);
                    // Each retry adds a stack frame. Once retries reaches zero, the last exception
                    // propagates unchanged.
                    Retry(action, retryOn, retries - 1);
                }
                else
                {
                    throw;
                }
            }
        }
    }
}
