/*
 * Reads a ligature substitution subtable and merges runs of glyphs into ligature glyphs.
 * BatchBuildNode reads the coverage table, then for each ligature set offset a list of
 * CommandHelper entries. Set offsets are resolved against the subtable start, and entry offsets
 * against their set's start. SplitServer walks an input sequence, uses a glyph's coverage index to
 * choose a ligature set, and tries that set's entries in order against the glyphs that follow.
 */
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard
{
    internal class ReferenceService : MethodInvoker
    {
        private ushort SetupOption;
        private ushort PrintSide;
        private ConnectionManager InsertVersion;
        private CommandHelper[][] IncreaseHandle;

        public ReferenceService()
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

        internal static ReferenceService BatchBuildNode(Stream handler)
        {
            var num1 = handler.Position;
            var reference = new ReferenceService();
            reference.SetupOption = OtfTable.Attach(handler, ref reference.isValid);
            reference.PrintSide = OtfTable.Attach(handler, ref reference.isValid);

            // The set offsets are read into numArray before any jump, because the later seeks
            // leave the header.
            var num2 = OtfTable.Attach(handler, ref reference.isValid);
            var numArray = new ushort[num2];
            OtfTable.CloneContext(handler, numArray, ref reference.isValid);

            if (reference.PrintSide > (int) 0)
            {
                var num3 = handler.Seek(num1 + (long) reference.PrintSide, SeekOrigin.Begin);
                reference.InsertVersion = ConnectionManager.BatchBuildNode(handler);
            }

            reference.IncreaseHandle = new CommandHelper[num2][];
            for (var index1 = 0; index1 < (int) num2; ++index1)
            {
                var num3 = handler.Seek(num1 + (long) numArray[index1], SeekOrigin.Begin);
                var num4 = OtfTable.Attach(handler, ref reference.isValid);
                var numArray1 = new ushort[num4];
                OtfTable.CloneContext(handler, numArray1, ref reference.isValid);

                reference.IncreaseHandle[index1] = new CommandHelper[num4];
                for (var index2 = 0; index2 < (int) num4; ++index2)
                {
                    // An entry offset is relative to the start of its ligature set, and that set
                    // is relative to num1, so both offsets are added.
                    var num5 = handler.Seek(num1 + (long) numArray[index1] + (long) numArray1[index2],
                        SeekOrigin.Begin);
                    reference.IncreaseHandle[index1][index2] = CommandHelper.BatchBuildNode(handler);
                }
            }

            return reference;
        }

        /// <summary>
        /// Returns null unless at least one ligature was formed, which includes the case with no
        /// coverage table.
        /// </summary>
        internal override ushort[] SplitServer(params ushort[] handler)
        {
            var value = new System.Collections.Generic.List<ushort>();
            var flag1 = false;
            var flag2 = false;

            if (InsertVersion != null)
            {
                for (var index1 = 0; index1 < handler.Length; ++index1)
                {
                    var index2 = InsertVersion.GenerateDrive(handler[index1]);

                    if (index2 >= 0 && index2 < IncreaseHandle.Length)
                    {
                        var commandHelperArray = IncreaseHandle[index2];
                        // flag2 records a match for the current glyph only; flag1 records one for
                        // the whole call.
                        flag2 = false;

                        for (var index3 = 0; index3 < commandHelperArray.Length; ++index3)
                        {
                            var num = 0;
                            // Compares the glyphs after the covered one with the entry's
                            // components. num counts the matches and stops at the first difference
                            // or at the end of the input. An entry with no components matches at
                            // once and replaces the glyph on its own.
                            for (var index4 = index1 + 1;
                                index4 < handler.Length && num < commandHelperArray[index3].ViewAction.Length;
                                ++index4, ++num)
                            {
                                if (handler[index4] != commandHelperArray[index3].ViewAction[num])
                                    break;
                            }

                            // A full match emits the ligature and skips the consumed components.
                            // For input [a, b, c], where a is covered and an entry has components
                            // [b, c], num is 2. The ligature glyph is added and index1 moves from
                            // 0 to 2, so the loop's increment ends the walk.
                            if (num == commandHelperArray[index3].ViewAction.Length)
                            {
                                flag1 = true;
                                flag2 = true;
                                value.Add(commandHelperArray[index3].QuoteLine);
                                index1 += num;
                                break;
                            }
                        }

                        // Uncovered glyphs, and covered glyphs whose entries all fail, are copied
                        // through unchanged.
                        if (!flag2)
                            value.Add(handler[index1]);
                    }
                    else
                    {
                        value.Add(handler[index1]);
                    }
                }
            }

            if (!flag1)
                return null;
            return value.ToArray();
        }

        public virtual string IncreaseControl()
        {
            return "Ligature lookup";
        }
    }
}
