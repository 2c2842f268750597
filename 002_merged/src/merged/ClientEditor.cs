/*
 * Supplies its XmlFileStream base with a list of six TextFileStream entries, each pairing a
 * SelectionScope string with a BuilderToken kind, and gives four of them checks their values must
 * pass. The three integer checks pass the value to the base class's DisconnectComponent, each with
 * its own mask of DialogAttribute flags. The string check rejects null, one-character and
 * NUL-padded text. GenerateTemplate accepts a byte range only when three consecutive items
 * starting at offset each pass the base class's static check.
 */
using System;
using System.Collections.Generic;

namespace merged
{
    public sealed  class ClientEditor : XmlFileStream
    {
        public ClientEditor()
        {
        }

        /// <summary>
        /// The first three entries get a two-slot array whose second check is null. The fourth gets
        /// a single string check, and the last two are built from only a string and a token.
        /// </summary>
        public override List<TextFileStream> CopyAddin()
        {
            return new List<TextFileStream>
            {
                new TextFileStream(SelectionScope.CopyAddin(62519), BuilderToken.windowHeader, true, new Predicate<int>[] { DisconnectComponent, null }, null),
                new TextFileStream(SelectionScope.CopyAddin(62530), BuilderToken.windowHeader, true, new Predicate<int>[] { OrderImage, null }, null),
                new TextFileStream(SelectionScope.CopyAddin(62541), BuilderToken.windowHeader, true, new Predicate<int>[] { DisconnectTreeNode, null }, null),
                new TextFileStream(SelectionScope.CopyAddin(62554), BuilderToken.activeNode, true, new Predicate<string>(DisconnectComponent), null),
                new TextFileStream(SelectionScope.CopyAddin(62571), BuilderToken.lineAvailable),
                new TextFileStream(SelectionScope.CopyAddin(62610), BuilderToken.lockList)
            };
        }

        /// <summary>
        /// Rejects null text, text of length 0 or 1, text holding two NUL characters in a row, and
        /// text containing the SelectionScope string 62657. So "a" fails on length, while "ab"
        /// passes unless it holds that string.
        /// </summary>
        private bool DisconnectComponent(string context)
        {
            if (context == null)
                return false;
            if (context.Length <= 1)
                return false;

            if (context.Contains(new string('\0', 2)))
                return false;

            if (context.Contains(SelectionScope.CopyAddin(62657)))
                return false;
            return true;
        }

        public override bool GenerateTemplate(byte[] b, int offset, int end)
        {
            // next is passed by ref to each call, so each check starts wherever the previous one
            // left it, and && stops at the first check that fails.
            var next = offset;
            return XmlFileStream.DisconnectComponent(b, end, ref next, false, true, false)
                   && XmlFileStream.DisconnectComponent(b, end, ref next, false, true, false)
                   && XmlFileStream.DisconnectComponent(b, end, ref next, false, true, false);
        }

        /// <summary>
        /// The three integer checks differ only in the DialogAttribute mask they pass on; every
        /// mask includes lineAvailable.
        /// </summary>
        private bool DisconnectComponent(int context)
        {
            return DisconnectComponent(context, DialogAttribute.lineAvailable);
        }

        private bool OrderImage(int context)
        {
            return DisconnectComponent(context, DialogAttribute.lineAvailable | DialogAttribute.userDataCount |
                                                DialogAttribute.nameInstance);
        }

        private bool DisconnectTreeNode(int context)
        {
            return DisconnectComponent(context, DialogAttribute.lineAvailable | DialogAttribute.lockList |
                                                DialogAttribute.optionsID | DialogAttribute.nextCancel |
                                                DialogAttribute.nameInstance);
        }
    }
}
