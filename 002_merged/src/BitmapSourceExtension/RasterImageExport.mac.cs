/*
 * Static helpers for byte order, JSON list parsing, string search, retrying actions, URL joining
 * and log level parsing. They share no state. ParseList reports failures through
 * StringExtension.LogError before rethrowing, and RetryOnIOError is a preset of Retry for file
 * access errors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BitmapSourceExtension
{
    internal static class ListExtension
    {
        /// <summary>
        /// Converts the value to a Big Endian byte array.
        /// </summary>
        /// <returns>Array in Big Endian order regardless of the architecture.</returns>
        /// <param name="value">Value to be converted</param>
        /// <remarks>Helpful when reading/writing files in different architectures</remarks>
        public static byte[] GetBytes(uint value)
        {
            var buff = BitConverter.GetBytes(value);
            // BitConverter follows the machine's byte order, so reversing only on little-endian
            // machines always yields big-endian; for example, 1 becomes {0,0,0,1}.
            if (BitConverter.IsLittleEndian) Array.Reverse(buff);
            return buff;
        }

        /// <summary>
        /// Converts Big Endian array to uint in case of LittleEndian architecture.
        /// </summary>
        /// <returns>Little Endian representation of BigEndian integer.</returns>
        /// <param name="value">Big Endian array to be converted to LittleEndian.</param>
        /// <remarks>Helpful when reading/writing files in different architectures</remarks>
        public static uint ToUInt32(byte[] value)
        {
            var buff = value;
            // buff is the caller's array, not a copy, so on little-endian machines the caller's
            // bytes are left reversed after this call.
            if (BitConverter.IsLittleEndian) Array.Reverse(buff);
            return BitConverter.ToUInt32(buff, 0);
        }

        public static List<object> ParseList(byte[] buffer)
        {
            object result = null;
            try
            {
                var message = System.Text.Encoding.UTF8.GetString(buffer, 0, buffer.Length);
                // A parse failure is logged, then rethrown as a USBMessageException whose text
                // names the original exception type.
                result = JsonHelpers.Deserialize(buffer, 0);
            }
            catch (Exception ex)
            {
                StringExtension.LogError(CommonLanguage.SerialPropertyGetJSONData, ex);
                throw new USB.USBMessageException(string.Format(CommonLanguage.DebuggingAssignedInvalidJsonData, ex.GetType()), false);
            }
            // Returns null when the parsed JSON is not a List<object>.
            return result as List<object>;
        }

        public static bool ContainsIgnoreCase(
            this IEnumerable<string> values,
            string value)
        {
            // The comparison is ordinal and case-insensitive, so culture has no effect on the
            // match.
            return values.Any(x => x.Equals(
                value,
                StringComparison.OrdinalIgnoreCase));
        }

        public static void RetryOnIOError(Action action)
        {
            // Subclasses also match, so FileNotFoundException and DirectoryNotFoundException are
            // retried as IOException.
            Retry(action, new List<Type> { typeof(UnauthorizedAccessException), typeof(IOException) });
        }

        public static void Retry(Action action, List<Type> exceptionTypes, int retries = 5)
        {
            try
            {
                action();
            }
            catch (OperationCanceledException)
            {
                // Cancellation is never retried and passes straight through.
                throw;
            }
            catch (Exception ex)
            {
                // With the default of 5, the action runs up to six times: the first try plus five
                // retries counting down to 0. At 0, any exception is rethrown.
                if (retries <= 0) throw;

                var type = ex.GetType();
                if (exceptionTypes.Any(x => x == type || type.IsSubclassOf(x)))
                {
                    // Waits one second between attempts. The retry is a recursive call, so each
                    // attempt adds a stack frame.
                    System.Threading.Thread.Sleep(1000);
                    Retry(action, exceptionTypes, retries - 1);
                }
                else
                    throw;
            }
        }

        public static string CombineUrl(string value1, string value2)
        {
            if (!value1.EndsWith(CommonLanguage.URL_SEPARATOR))
                value1 += CommonLanguage.URL_SEPARATOR;
            // Only one leading separator is removed from value2, so the join has exactly one
            // separator when value2 starts with at most one.
            if (value2.StartsWith(CommonLanguage.URL_SEPARATOR))
                value2 = value2.Substring(1);
            return value1 + value2;
        }

        public static LogLevel ParseLogLevel(string defaultLevel)
        {
            switch (defaultLevel)
            {
                case CommonLanguage.LOG_LEVEL_AT_INFO:
                    return LogLevel.Info;
                case CommonLanguage.LOG_LEVEL_AT_WARN:
                    return LogLevel.Warning;
                case CommonLanguage.LOG_LEVEL_AT_ERROR:
                    return LogLevel.Error;
                // Any unrecognized value, including null, falls back to Debug.
                default:
                    return LogLevel.Debug;
            }
        }
    }
}
