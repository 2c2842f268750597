/*
 * Reads the header of an extension substitution subtable: a format word, the wrapped lookup type
 * and an offset. It then jumps to the wrapped subtable and hands it to the parser for that type.
 * The wrapped type goes back to the caller through the out parameter, so ContextAttribute can
 * replace its own lookup type with it. The resulting parser object answers glyph queries through
 * the MethodInvoker members.
 */
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard
{
    internal class ActivatorSettings : MethodInvoker
    {
        private ushort SetupOption;
        private ushort PrintSide;
        private ConnectionManager InsertVersion;
        private CommandHelper[][] IncreaseHandle;

        public ActivatorSettings()
        {
        }

        internal ushort NavigateDeployment
        {
            get { return SetupOption; }
            set { SetupOption = value; }
        }

        internal ushort InsertTreeNode
        {
            get { return PrintSide; }
            set { PrintSide = value; }
        }

        internal ConnectionManager RemoveAction
        {
            get { return InsertVersion; }
            set { InsertVersion = value; }
        }

        internal CommandHelper[][] PrintFile
        {
            get { return IncreaseHandle; }
            set { IncreaseHandle = value; }
        }

        internal static MethodInvoker BatchBuildNode(Stream handler, out ushort syncObjectLength)
        {
            // The offset read below is measured from this entry position, so the position has to
            // be captured before any read.
            var num1 = handler.Position;
            var flag = true;

            ushort setting = OtfTable.Attach(handler, ref flag);
            syncObjectLength = OtfTable.Attach(handler, ref flag);
            var num2 = OtfTable.JoinDomain(handler, ref flag);
            var num3 = handler.Seek(num1 + (long) num2, SeekOrigin.Begin);

            // Types 1 to 5 use the same parsers as ContextAttribute. A nested type 7, and any
            // other type such as 6 or 8, yields null, which leaves a null subtable in the caller's
            // array.
            switch (syncObjectLength)
            {
                case 1:
                    return MethodHelper.BatchBuildNode(handler);
                
                case 2:
                    return ProcessSettings.BatchBuildNode(handler);
                
                case 3:
                    return MemorySerializer.BatchBuildNode(handler);
                
                case 4:
                    return ReferenceService.BatchBuildNode(handler);
                
                case 5:
                    return ConfigSettings.BatchBuildNode(handler);
                
                case 7:
                    return null;
                
                default:
                    return null;
            }
        }

        public virtual string IncreaseControl()
        {
            return "Extension substitution lookup";
        }
    }
}
