/*
 * Parses one lookup subtable from a stream and maps a single ushort value to another.
 * BatchBuildNode reads a format value and an offset, then the data for that format, and then
 * follows the offset to build a ConnectionManager. ExtractSymbol applies the mapping, and
 * SplitServer wraps its result in the array form declared by MethodInvoker.
 */
using System.IO;
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NetStandard
{
    internal class MethodHelper : MethodInvoker
    {
        /// <summary>
        /// Format selector: 1 uses TrashRunner as a delta, 2 uses IncreaseCollection; any other
        /// value marks the object invalid.
        /// </summary>
        private ushort SetupOption;
        /// <summary>
        /// Offset of the ConnectionManager data, counted from the stream position where
        /// BatchBuildNode began; 0 means none is built.
        /// </summary>
        private ushort PrintSide;
        private ConnectionManager InsertVersion;
        private short TrashRunner;
        private ushort InsertIt;
        private ushort[] IncreaseCollection;

        public MethodHelper()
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

        internal short TogglePartition
        {
            get { return TrashRunner; }
            set { TrashRunner = value; }
        }

        internal ushort GenerateConnection
        {
            get { return InsertIt; }
            set { InsertIt = value; }
        }

        internal ushort[] ListBitmap
        {
            get { return IncreaseCollection; }
            set { IncreaseCollection = value; }
        }

        /// <summary>
        /// Expects the stream to be positioned at the subtable start, which is saved in num so the
        /// offset can still be resolved after the format data has moved the position.
        /// </summary>
        internal static MethodHelper BatchBuildNode(Stream handler)
        {
            var num = handler.Position;
            var singleSubstitution = new MethodHelper();
            singleSubstitution.SetupOption = OtfTable.Attach(handler, ref singleSubstitution.isValid);
            singleSubstitution.PrintSide = OtfTable.Attach(handler, ref singleSubstitution.isValid);

            switch (singleSubstitution.SetupOption)
            {
                case 1:
                    singleSubstitution.TrashRunner = OtfTable.ChangeSelection(handler, ref singleSubstitution.isValid);
                    break;
                
                // Format 2 reads a count and then that many ushort values into a new array; a
                // count of 0 gives an empty array, so every lookup fails.
                case 2:
                    singleSubstitution.InsertIt = OtfTable.Attach(handler, ref singleSubstitution.isValid);
                    singleSubstitution.IncreaseCollection = new ushort[singleSubstitution.InsertIt];
                    OtfTable.CloneContext(handler, singleSubstitution.IncreaseCollection,
                        ref singleSubstitution.isValid);
                    break;
                
                // An unknown format is flagged invalid, but the offset below is still followed.
                default:
                    singleSubstitution.isValid = false;
                    break;
            }

            if (singleSubstitution.PrintSide > 0)
            {
                // Example: a start of 200 and an offset of 14 seek to 214.
                var num1 = handler.Seek(num + (long) singleSubstitution.PrintSide, SeekOrigin.Begin);
                singleSubstitution.InsertVersion = ConnectionManager.BatchBuildNode(handler);
            }

            return singleSubstitution;
        }

        /// <summary>
        /// Returns the mapped value, or -1 when there is none. Format 1: with TrashRunner -3, input
        /// 10 gives 7. Format 2: GenerateDrive turns the input into an index; with
        /// IncreaseCollection [40,41,42], index 2 gives 42, while a negative or too-large index, or
        /// a missing ConnectionManager, gives -1.
        /// </summary>
        internal override int ExtractSymbol(int handler)
        {
            var num = -1;

            switch (SetupOption)
            {
                case 1:
                    num = handler + (int) TrashRunner;
                    break;
                
                case 2:
                    if (InsertVersion != null)
                    {
                        var index = InsertVersion.GenerateDrive(handler);

                        if (index >= 0 && index < IncreaseCollection.Length)
                            num = IncreaseCollection[index];
                    }

                    break;
            }

            return num;
        }

        /// <summary>
        /// Only the first element is mapped; any further elements are ignored.
        /// </summary>
        internal override ushort[] SplitServer(params ushort[] handler)
        {
            var index = ExtractSymbol(handler[0]);

            if (index == -1)
                return null;

            return new ushort[]
            {
                (ushort) index
            };
        }

        public virtual string IncreaseControl()
        {
            return "Single lookup";
        }
    }
}
