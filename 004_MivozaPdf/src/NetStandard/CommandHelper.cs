/*
 * Reads one ligature entry: the resulting glyph, a component count, and the component glyphs that
 * follow the first one. ReferenceService builds arrays of these entries and matches ViewAction
 * against the glyphs after a covered glyph.
 */
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard
{
    internal class CommandHelper : OtfTable
    {
        private ushort Default;
        private ushort[] TransformationCollection;

        public CommandHelper()
        {
        }

        internal ushort QuoteLine
        {
            get { return Default; }
            set { Default = value; }
        }

        internal ushort[] ViewAction
        {
            get { return TransformationCollection; }
            set { TransformationCollection = value; }
        }

        internal static CommandHelper BatchBuildNode(Stream handler)
        {
            var commandHelper = new CommandHelper();

            commandHelper.Default = OtfTable.Attach(handler, ref commandHelper.isValid);

            var num1 = OtfTable.Attach(handler, ref commandHelper.isValid);
            // A count of 0 is malformed. The entry is marked invalid but still gets an empty
            // array, so ViewAction.Length stays readable.
            if (num1 == 0)
            {
                commandHelper.isValid = false;
                commandHelper.TransformationCollection = new ushort[0];
                return commandHelper;
            }

            // The count includes the first glyph, which is matched through coverage instead, so a
            // count of 3 reads 2 component glyphs.
            commandHelper.TransformationCollection = new ushort[(int) num1 - 1];

            OtfTable.CloneContext(handler, commandHelper.TransformationCollection, ref commandHelper.isValid);
            return commandHelper;
        }
    }
}
