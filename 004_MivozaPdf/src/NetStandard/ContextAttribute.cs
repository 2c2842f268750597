/*
 * Reads one substitution lookup and answers glyph queries across its subtables. BatchBuildNode
 * reads the shared header through OpenCondition, then seeks to each subtable offset and picks a
 * parser by lookup type. The parsers share the MethodInvoker interface, so ExtractSymbol and
 * SplitServer can ask each subtable in turn. Type 7 subtables are unwrapped by ActivatorSettings,
 * which also reports the wrapped type back.
 */
using System;
using System.IO;

namespace Mivoza.Pdf.NetStandard
{
    internal class ContextAttribute : AddinSerializer
    {
        /// <summary>
        /// Holds one parsed subtable per offset, in file order. Types with no parser here leave
        /// null entries.
        /// </summary>
        private MethodInvoker[] ExceptionDisposed;

        internal ContextAttribute()
        {
        }

        internal MethodInvoker[] ListView
        {
            get { return ExceptionDisposed; }
        }

        internal static ContextAttribute BatchBuildNode(Stream handler, int syncObjectLength)
        {
            var num1 = handler.Position;
            var lookupTable = new ContextAttribute();
            if (syncObjectLength > 0)
                lookupTable.IsValid = num1 + (long) syncObjectLength <= handler.Length;

            // This must run before the loop, because it fills parentUrl and wrapperDisposed, which
            // give the array size and the offsets.
            OpenCondition(lookupTable, handler);
            lookupTable.ExceptionDisposed = new MethodInvoker[lookupTable.wrapperDisposed.Length];

            for (var index = 0; index < lookupTable.wrapperDisposed.Length; ++index)
            {
                // Offsets are relative to the lookup's start, num1, not to the current stream
                // position.
                var num2 = handler.Seek(num1 + lookupTable.wrapperDisposed[index], SeekOrigin.Begin);

                switch (lookupTable.parentUrl)
                {
                    case 1:
                        lookupTable.ExceptionDisposed[index] = MethodHelper.BatchBuildNode(handler);
                        break;
                    case 2:
                        lookupTable.ExceptionDisposed[index] = ProcessSettings.BatchBuildNode(handler);
                        break;
                    case 3:
                        lookupTable.ExceptionDisposed[index] = MemorySerializer.BatchBuildNode(handler);
                        break;
                    case 4:
                        lookupTable.ExceptionDisposed[index] = ReferenceService.BatchBuildNode(handler);
                        break;
                    case 5:
                        lookupTable.ExceptionDisposed[index] = ConfigSettings.BatchBuildNode(handler);
                        break;
                    // parentUrl is overwritten with the wrapped type, so later iterations of this
                    // loop and IncreaseControl use that type instead of 7. For example, a wrapped
                    // ligature subtable changes parentUrl from 7 to 4.
                    case 7:
                        ushort num3;
                        lookupTable.ExceptionDisposed[index] = ActivatorSettings.BatchBuildNode(handler, out num3);
                        lookupTable.parentUrl = num3;
                        break;
                }
            }

            return lookupTable;
        }

        /// <summary>
        /// Tries the subtables in file order and returns the first result other than -1. With no
        /// subtables, or none that applies, the result is -1.
        /// </summary>
        internal int ExtractSymbol(int handler)
        {
            var num = -1;
            for (var index = 0; index < ExceptionDisposed.Length; ++index)
            {
                num = ExceptionDisposed[index].ExtractSymbol(handler);
                if (num != -1)
                    break;
            }

            return num;
        }

        /// <summary>
        /// Uses the same first-match rule as ExtractSymbol; null means no subtable changed the
        /// sequence.
        /// </summary>
        internal ushort[] SplitServer(ushort[] handler)
        {
            ushort[] numArray = null;
            for (var index = 0; index < ExceptionDisposed.Length; ++index)
            {
                numArray = ExceptionDisposed[index].SplitServer(handler);
                if (numArray != null)
                    break;
            }

            return numArray;
        }

        /// <summary>
        /// Maps the lookup type to a name. Once an extension subtable has been read, this reports
        /// the wrapped type.
        /// </summary>
        public virtual string IncreaseControl()
        {
            var str = "Unknown lookup type";

            switch (parentUrl)
            {
                case 1:
                    str = "Single";
                    break;
                case 2:
                    str = "Multiple";
                    break;
                case 3:
                    str = "Alternate";
                    break;
                case 4:
                    str = "Ligature";
                    break;
                case 5:
                    str = "Context";
                    break;
                case 6:
                    str = "ChainingContext";
                    break;
                case 7:
                    str = "ExtensionSubstitution";
                    break;
                case 8:
                    str = "ReverseChainingContextSingle";
                    break;
            }

            return str;
        }
    }
}
