/*
 * Writes single values to a TextWriter as delimited-text fields, each followed by the terminator
 * that IncreaseFile picks, and writes a row of values through JoinCommand. Callers build a row by
 * calling the PublishResource overloads in column order and then fix up the row's last character
 * themselves.
 */
using System;
using System.Linq;
using System.IO;
using norbera.presenter.DataViewModels;

namespace merged
{
    internal static class ActionSet
    {
        /// <summary>
        /// The terminator after every field is Environment.NewLine when addHeaders is true,
        /// otherwise resource 76663.
        /// </summary>
        static string IncreaseFile(bool addHeaders)
        {
            return addHeaders
                        ? Environment.NewLine
                        : MemoryDesigner.PublishResource(76663);
        }
        public static void PublishResource(TextWriter writer, TimeSpan timeSpan, bool addHeaders = false)
        {
            // Only the Hours, Minutes and Seconds components are used, so a span of 26 hours
            // writes 2 for hours and drops the day.
            int hours = timeSpan.Hours;
            int mins = timeSpan.Minutes;
            int secs = timeSpan.Seconds;
            writer.Write(String.Format(MemoryDesigner.PublishResource(78182), hours, mins, secs, IncreaseFile(addHeaders)));
        }

        public static void PublishResource(TextWriter writer, bool boolValue, bool addHeaders = false)
        {
            writer.Write((boolValue ? MemoryDesigner.PublishResource(26323) : MemoryDesigner.PublishResource(26330)) + IncreaseFile(addHeaders));
        }

        public static void PublishResource(TextWriter writer, DateTime? dateTime, bool addHeaders = false)
        {
            // A null date leaves the field empty, and only the terminator is written.
            if (dateTime != null)
                writer.Write(dateTime.Value.ToLocalTime().ToString(MemoryDesigner.PublishResource(75327)).TrimEnd('Z'));
            writer.Write(IncreaseFile(addHeaders));
        }

        public static void PublishResource(TextWriter writer, string str, bool all = false, bool addHeaders = false)
        {
            if (str != null && str.Length > 0)
            {
                // When all is set, the value is wrapped in resources 78233 and 78250 even if it
                // has no special characters.
                if (all)
                {
                    writer.Write(MemoryDesigner.PublishResource(78233));
                    writer.Write(MethodInvoker.UncheckEditor(str).Replace(MemoryDesigner.PublishResource(78242), MemoryDesigner.PublishResource(78245)));
                    writer.Write(MemoryDesigner.PublishResource(78250));
                }
                else if (str.IndexOfAny(new[] { ',', '"', '\n', '\r' }) < 0)
                {
                    writer.Write(str);
                }
                else
                {
                    writer.Write(MemoryDesigner.PublishResource(78242));
                    writer.Write(MethodInvoker.UncheckEditor(str).Replace(MemoryDesigner.PublishResource(78242), MemoryDesigner.PublishResource(78245)));
                    writer.Write(MemoryDesigner.PublishResource(78242));
                }
            }
            writer.Write(IncreaseFile(addHeaders));
        }

        /// <summary>
        /// Values are joined without escaping, between resources 78242 and 78264.
        /// </summary>
        public static void JoinCommand(TextWriter writer, params string[] values)
        {
            writer.Write(MemoryDesigner.PublishResource(78242) + string.Join(MemoryDesigner.PublishResource(78257), values) + MemoryDesigner.PublishResource(78264));
        }
    }
}
