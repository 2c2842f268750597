// A signature computed when the document is saved; missing from the tree, written from its
// callers (PdfFixedDocument.PrepareSignatures, WriteSignatures, CertifyDocument).
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.DigitalSignatures
{
    /// <summary>
    /// Base of the signatures that the document computes over its byte range when it is saved.
    /// </summary>
    public abstract class PdfDigitalSignature : PdfBaseDigitalSignature
    {
        protected PdfDigitalSignature(string subFilter)
        {
            digestAlgorithm = PdfDigitalSignatureDigestAlgorithm.Sha256;
            RemoveIcon = new ActionStream(this);
            RemoveIcon[PdfNames.Type] = PdfNames.Sig;
            RemoveIcon[PdfNames.Filter] = new PdfCosName("/Adobe.PPKLite");
            RemoveIcon[PdfNames.SubFilter] = new PdfCosName(subFilter);
        }

        /// <summary>
        /// Reserves the space of /Contents: the size of a trial signature plus room for the
        /// variation of its length.
        /// </summary>
        internal void BatchBuildTemplate()
        {
            byte[] trial = ComputeSignature(null);
            contentsLength = (trial != null ? trial.Length + 1024 : EstimatedSize);
        }

        /// <summary>
        /// Puts the /ByteRange and /Contents placeholders of the reserved size in the dictionary.
        /// </summary>
        internal void QuoteNode()
        {
            RemoveIcon[PdfNames.ByteRange] = new PdfCosRawString("[                                ]");
            RemoveIcon[PdfNames.Contents] = new PdfCosRawString(EditorTable.ReduceTreeNode(new byte[contentsLength]));
        }

        /// <summary>
        /// Makes this a certification signature: a DocMDP reference with the allowed changes.
        /// </summary>
        internal void ShowBitmap(PdfDigitalSignatureAllowedChanges allowedChanges)
        {
            PdfCosDictionary transformParams = new PdfCosDictionary();
            transformParams[PdfNames.Type] = new PdfCosName("/TransformParams");
            transformParams[PdfNames.P] = new PdfCosNumber((int)allowedChanges);
            transformParams[PdfNames.V] = new PdfCosName("/1.2");

            PdfCosDictionary reference = new PdfCosDictionary();
            reference[PdfNames.Type] = new PdfCosName("/SigRef");
            reference[new PdfCosName("/TransformMethod")] = PdfNames.DocMDP;
            reference[new PdfCosName("/TransformParams")] = transformParams;

            PdfCosArray references = new PdfCosArray();
            references.Add(reference);
            RemoveIcon[new PdfCosName("/Reference")] = references;
        }

        internal override int BatchBuildConnection()
        {
            return contentsLength;
        }

        internal override byte[] ReduceTreeNode(ToolbarInfo info)
        {
            return ComputeSignature(info.SearchBuilder());
        }

        /// <summary>
        /// Space reserved when no trial signature can be made before the file is written.
        /// </summary>
        protected virtual int EstimatedSize
        {
            get { return 16 * 1024; }
        }

        /// <summary>
        /// The encoded signature of the signed bytes, or null when it can't be made now; null
        /// content asks for a trial signature that gives the size to reserve.
        /// </summary>
        protected abstract byte[] ComputeSignature(byte[] content);
    }
}
