/*
 * Holds settings and decoder objects that DriveTree.ShowControl creates once, on the first entry
 * whose count is above one, and then passes with each later such entry to StoreList.SaveReference.
 * The ControlProvider and EditorProvider fields are filled when the MenuItemToken's currentAddress
 * flag is false. The BuilderCollection fields are taken from ViewService tables when that flag is
 * true.
 */
namespace Mivoza.Pdf.NetStandard
{
    using Mivoza.Pdf.Core;

    internal class ActivatorList
    {
        /// <summary>
        /// Copied from the token's currentAddress flag, which decides which of the two groups of
        /// decoder fields below is filled.
        /// </summary>
        internal bool currentAddress;

        internal bool nextLine;

        internal bool userDataSet;

        internal MenuType messageHeader;

        internal bool valuesInstance;

        internal ServerConverter syncObjectToken;

        internal int activeLock;

        /// <summary>
        /// Overwritten for every entry with a count above one, using the count read for that entry;
        /// the other fields keep their first values.
        /// </summary>
        internal uint filterEnabled;

        internal int wrapperAvailable;

        internal int lineLength;

        internal byte[] managerCount = new byte[4];

        internal BuilderCollection parentManager;

        internal BuilderCollection variableAvailable;

        internal BuilderCollection keywordsSet;

        internal BuilderCollection generatorCollection;

        internal BuilderCollection previousWindow;

        internal BuilderCollection nameHandle;

        internal BuilderCollection keywordsHandle;

        internal BuilderCollection containerID;

        internal ControlProvider outputEnabled;

        internal ControlProvider sessionList;

        internal ControlProvider generatorID;

        internal ControlProvider lineList;

        internal EditorProvider activeLine;

        internal ControlProvider nextTimer;

        internal ControlProvider containerPosition;

        internal ControlProvider valuesHeader;

        internal ControlProvider handlerHeader;

        internal ControlProvider rootPropStore;

        internal bool wrapperCount;
    }
}
