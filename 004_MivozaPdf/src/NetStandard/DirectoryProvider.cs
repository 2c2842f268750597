namespace Mivoza.Pdf.NetStandard {
    /// <summary>
    /// Every override hands its call to variableAvailable after passing one int argument through
    /// activeFilter.NavigateAction, so callers get variableAvailable's results for remapped values.
    /// </summary>
    internal class DirectoryProvider : GroupDesigner {
        /// <summary>
        /// The new instance is returned typed as StubStack, and both arguments go straight to the
        /// constructor.
        /// </summary>
        internal static StubStack CopyDatabase(StubStack currentAddress, GroupSettings nextLine) {
            return new DirectoryProvider(currentAddress, nextLine);
        }



        /// <summary>
        /// Adds no state of its own; all setup is done by the GroupDesigner constructor.
        /// </summary>
        protected internal DirectoryProvider(StubStack currentAddress, GroupSettings nextLine) : base(currentAddress, nextLine) {
        }

        /// <summary>
        /// Only the int is remapped; the RegistryConverter is forwarded unchanged, and
        /// variableAvailable's result is returned as is.
        /// </summary>
        internal override RegistryConverter BuildPartition(RegistryConverter currentAddress, int nextLine) {
            return variableAvailable.BuildPartition(currentAddress, activeFilter.NavigateAction(nextLine));
        }

        internal override RegistryConverter DisconnectDialog(RegistryConverter currentAddress, int nextLine) {
            return variableAvailable.DisconnectDialog(currentAddress, activeFilter.NavigateAction(nextLine));
        }

        /// <summary>
        /// Each single-int override has this shape: if NavigateAction maps 5 to 9, ExtractNode(5)
        /// returns variableAvailable.ExtractNode(9).
        /// </summary>
        internal override int ExtractNode(int currentAddress) {
            return variableAvailable.ExtractNode(activeFilter.NavigateAction(currentAddress));
        }

        internal override int EditSolution(int currentAddress) {
            return variableAvailable.EditSolution(activeFilter.NavigateAction(currentAddress));
        }

        internal override int SaveMenuItem(int currentAddress) {
            return variableAvailable.SaveMenuItem(activeFilter.NavigateAction(currentAddress));
        }

        internal override int AttachSymbol(int currentAddress) {
            return variableAvailable.AttachSymbol(activeFilter.NavigateAction(currentAddress));
        }

        internal override int PrintActivity(int currentAddress) {
            return variableAvailable.PrintActivity(activeFilter.NavigateAction(currentAddress));
        }

        internal override int DisposeBookmark(int currentAddress) {
            return variableAvailable.DisposeBookmark(activeFilter.NavigateAction(currentAddress));
        }

        internal override int FreeBitmap(int currentAddress) {
            return variableAvailable.FreeBitmap(activeFilter.NavigateAction(currentAddress));
        }

        internal override int AddBookmark(int currentAddress) {
            return variableAvailable.AddBookmark(activeFilter.NavigateAction(currentAddress));
        }


        /// <summary>
        /// Only the second argument is remapped; the first reaches variableAvailable untouched, so
        /// swapping the parameters would change which value gets mapped.
        /// </summary>
        internal override int AttachBuilder(int currentAddress, int nextLine) {
            return variableAvailable.AttachBuilder(currentAddress, activeFilter.NavigateAction(nextLine));
        }

        /// <summary>
        /// As in AttachBuilder, currentAddress passes through unchanged and only nextLine is
        /// remapped.
        /// </summary>
        internal override int CloseMenuItem(int currentAddress, int nextLine) {
            return variableAvailable.CloseMenuItem(currentAddress, activeFilter.NavigateAction(nextLine));
        }
    }
}
