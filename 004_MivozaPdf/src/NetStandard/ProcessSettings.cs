/*
 * Reads a multiple substitution subtable, which replaces one glyph with a sequence of glyphs.
 * BatchBuildNode reads a format word, a coverage offset, a sequence count and the sequence
 * offsets. It then parses the coverage table through ConnectionManager and reads each sequence as
 * a count followed by a glyph list. SplitServer uses the coverage index of the first glyph to pick
 * the sequence.
 */
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard
{
    internal class ProcessSettings : MethodInvoker
    {
        private ushort SetupOption;
        private ushort PrintSide;
        private ConnectionManager InsertVersion;
        private ushort[][] WindowsList;

        public ProcessSettings()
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

        internal ushort[][] Deploy
        {
            get { return WindowsList; }
            set { WindowsList = value; }
        }

        internal static ProcessSettings BatchBuildNode(Stream handler)
        {
            var num1 = handler.Position;
            var multipleSubstitution = new ProcessSettings();
            multipleSubstitution.SetupOption = OtfTable.Attach(handler, ref multipleSubstitution.isValid);
            multipleSubstitution.PrintSide = OtfTable.Attach(handler, ref multipleSubstitution.isValid);

            // The sequence offsets are read before the coverage jump, because after that jump the
            // stream no longer points into this header.
            var num2 = OtfTable.Attach(handler, ref multipleSubstitution.isValid);
            var numArray = new ushort[num2];
            OtfTable.CloneContext(handler, numArray, ref multipleSubstitution.isValid);

            // An offset of 0 leaves InsertVersion null, and SplitServer then returns null for
            // every input.
            if (multipleSubstitution.PrintSide > (int) 0)
            {
                var num3 = handler.Seek(num1 + (long) multipleSubstitution.PrintSide, SeekOrigin.Begin);
                multipleSubstitution.InsertVersion = ConnectionManager.BatchBuildNode(handler);
            }

            multipleSubstitution.WindowsList = new ushort[num2][];
            for (var index1 = 0; index1 < (int) num2; ++index1)
            {
                // Each sequence offset is relative to the subtable start num1, so the seeks work
                // regardless of where the previous read ended.
                var num3 = handler.Seek(num1 + (long) numArray[index1], SeekOrigin.Begin);
                var num4 = OtfTable.Attach(handler, ref multipleSubstitution.isValid);
                multipleSubstitution.WindowsList[index1] = new ushort[num4];
                OtfTable.CloneContext(handler, multipleSubstitution.WindowsList[index1],
                    ref multipleSubstitution.isValid);
            }

            return multipleSubstitution;
        }

        /// <summary>
        /// Only handler[0] is looked up; for example, a glyph with coverage index 2 returns
        /// WindowsList[2]. The stored array itself is returned, so a caller that changes it also
        /// changes the table.
        /// </summary>
        internal override ushort[] SplitServer(params ushort[] handler)
        {
            if (InsertVersion != null)
            {
                var index = InsertVersion.GenerateDrive(handler[0]);
                if (index >= 0 && index < WindowsList.Length)
                    return WindowsList[index];
            }

            return null;
        }

        public virtual string IncreaseControl()
        {
            return "Multiple lookup";
        }
    }
}
