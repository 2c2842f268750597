/*
 * Builds a signature dictionary whose Save writes Contents and ByteRange inline and records where
 * their values land in the output. One constructor keeps a signature object whose
 * BatchBuildConnection() sizes Contents at save time. The other copies an existing dictionary and
 * resets Contents and ByteRange. After Save, CheckMenuItem and BatchBuildSolution bracket the
 * written Contents value, and RemoveComponent marks the start of the ByteRange value, so these
 * three mean something only once Save has run.
 */
using System;
using System.Collections.Generic;

using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.DigitalSignatures;

namespace Mivoza.Pdf.NetStandard
{
    internal class ActionStream : PdfCosDictionaryContainer
    {
        #region Private Fields
        private PdfBaseDigitalSignature sessionList;
        private long generatorID;
        private long lineList;
        private long activeLine;
        #endregion Private Fields

        #region Internal Constructors

        internal ActionStream(PdfBaseDigitalSignature currentAddress)
        {
            sessionList = currentAddress;
        }

        internal ActionStream(PdfCosDictionary currentAddress)
        {
            foreach (string keyName in currentAddress.Keys)
            {
                // Each entry is copied through AddPath() before Contents and ByteRange are
                // overwritten below, so every other key carries over.
                this[keyName] = currentAddress[keyName].AddPath();
            }

            PdfCosString contents = currentAddress[PdfNames.Contents] as PdfCosString;
            if (contents != null)
            {
                string contentsString = EditorTable.ReduceTreeNode(contents.BinaryValue);
                this[PdfNames.Contents] = new PdfCosRawString(contentsString);
            }

            // ByteRange becomes a bracketed run of spaces, and Save records the offset where it is
            // written, so the width of this string is the room available at that offset.
            this[PdfNames.ByteRange] = new PdfCosRawString("[                                ]");
        }
        #endregion Internal Constructors

        #region Internal Properties
        internal long CheckMenuItem
        {
            get
            {
                return this.generatorID;
            }
            set
            {
                this.generatorID = value;
            }
        }

        internal long BatchBuildSolution
        {
            get
            {
                return this.lineList;
            }
            set
            {
                this.lineList = value;
            }
        }

        internal long RemoveComponent
        {
            get
            {
                return this.activeLine;
            }

            set
            {
                this.activeLine = value;
            }
        }

        #endregion Internal Properties

        #region Internal Methods

        internal override void Save(MenuContext saveContext, long objectNumber)
        {
            // Contents is rebuilt from a zero-filled array of BatchBuildConnection() bytes, so its
            // written width depends only on that count and not on any earlier value.
            string contentString = EditorTable.ReduceTreeNode(new byte[this.sessionList.BatchBuildConnection()]);
            this[PdfNames.Contents] = new PdfCosRawString(contentString);

            // The object's start offset is stored under its number before anything is written,
            // since Position has to be read ahead of the header.
            saveContext.SplitProject[Number] = saveContext.SelectReference.Position;

            saveContext.SelectReference.SearchBuilder(Number);
            saveContext.SelectReference.CheckActivator("0 obj\n");

            saveContext.SelectReference.CheckActivator("<<\n");
            foreach (KeyValuePair<PdfCosName, PdfCosObject> keyValue in RebuildMenuItem)
            {
                PdfCosDictionaryContainer objectDictionaryContiner = keyValue.Value as PdfCosDictionaryContainer;

                if (objectDictionaryContiner != null)
                {
                    saveContext.SelectReference.CheckActivator(keyValue.Key.Value + " ");
                    saveContext.SelectReference.SearchBuilder(objectDictionaryContiner.Number);
                    saveContext.SelectReference.CheckActivator("0 R\n");
                }
                else
                {
                    saveContext.SelectReference.CheckActivator(keyValue.Key.Value + " ");

                    if (keyValue.Key.Equals(PdfNames.ByteRange))
                    {
                        // Positions are taken after the key and its trailing space, so they point
                        // at the first byte of the value itself.
                        activeLine = saveContext.SelectReference.Position;
                    }

                    if (keyValue.Key.Equals(PdfNames.Contents))
                    {
                        generatorID = saveContext.SelectReference.Position;
                    }

                    keyValue.Value.Save(saveContext, objectNumber);

                    if (keyValue.Key.Equals(PdfNames.Contents))
                    {
                        // Read after the value is saved, this is the end of Contents; subtracting
                        // CheckMenuItem gives its written length.
                        lineList = saveContext.SelectReference.Position;
                    }
                }
            }
            saveContext.SelectReference.CheckActivator(">>");
            saveContext.SelectReference.CheckActivator("\nendobj\r\n");
        }

        #endregion Internal Methods
    }
}
