/*
 * Builds a new signature dictionary with placeholder ByteRange and Contents entries and leaves the
 * signature bytes to CreateSignature, which subclasses override.
 */
using System;
using System.IO;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.DigitalSignatures
{
    public class PdfCustomDigitalSignature : PdfBaseDigitalSignature
    {
        /// <summary>
        /// Contents is filled from a zeroed array of signatureSize bytes and ByteRange from a blank
        /// raw string, reserving room before the real values are known; M takes the local time.
        /// </summary>
        protected PdfCustomDigitalSignature(int signatureSize)
        {
            contentsLength = signatureSize;

            RemoveIcon = new ActionStream(this);
            RemoveIcon[PdfNames.ByteRange] = new PdfCosRawString("[                                ]");
            RemoveIcon[PdfNames.Type] = PdfNames.Sig;
            RemoveIcon[PdfNames.Filter] = new PdfCosName("/Adobe.PPKLite");
            RemoveIcon[PdfNames.SubFilter] = new PdfCosName("/adbe.pkcs7.detached");
            RemoveIcon[PdfNames.M] = new PdfCosString(EditorTable.SplitMenu(DateTime.Now));
            string RemoveIconRaw = EditorTable.ReduceTreeNode(new byte[signatureSize]);
            RemoveIcon[PdfNames.Contents] = new PdfCosRawString(RemoveIconRaw);
        }

        internal override byte[] ReduceTreeNode(ToolbarInfo handler)
        {
            // Passes the handler on to CreateSignature.
            return CreateSignature(handler);
        }

        internal override int BatchBuildConnection()
        {
            // Returns the size given to the constructor.
            return contentsLength;
        }

        public virtual byte[] CreateSignature(Stream contentToBeSigned)
        {
            // The base version returns an empty array.
            return new byte[0];
        }
    }
}
