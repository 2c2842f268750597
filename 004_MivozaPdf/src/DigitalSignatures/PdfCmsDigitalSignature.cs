// A detached CMS (PKCS#7) signature, made with System.Security.Cryptography.Pkcs; missing from the
// tree, written from its callers.
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;

namespace Mivoza.Pdf.DigitalSignatures
{
    /// <summary>
    /// Signs the document with a certificate (adbe.pkcs7.detached).
    /// </summary>
    public class PdfCmsDigitalSignature : PdfDigitalSignature
    {
        public PdfCmsDigitalSignature() : base("/adbe.pkcs7.detached")
        { }

        public PdfCmsDigitalSignature(X509Certificate2 certificate) : this()
        {
            Certificate = certificate;
        }

        /// <summary>
        /// Signs outside: gets the signed bytes and returns the encoded CMS signature, for a
        /// certificate whose private key is not at hand.
        /// </summary>
        public Func<byte[], byte[]> OnComputeSignature { get; set; }

        protected override byte[] ComputeSignature(byte[] content)
        {
            if (OnComputeSignature != null)
                return content == null ? null : OnComputeSignature(content);
            if (certificate == null || !certificate.HasPrivateKey)
                return null;

            SignedCms cms = new SignedCms(new ContentInfo(content ?? new byte[1]), true);
            CmsSigner signer = new CmsSigner(SubjectIdentifierType.IssuerAndSerialNumber, certificate);
            signer.DigestAlgorithm = new Oid(DigestOid(digestAlgorithm));
            signer.IncludeOption = X509IncludeOption.WholeChain;
            // The signing time is signed only when the signature has a date (/M).
            if (SignatureDate != DateTime.MinValue)
                signer.SignedAttributes.Add(new Pkcs9SigningTime(SignatureDate.ToUniversalTime()));
            cms.ComputeSignature(signer, true);
            return cms.Encode();
        }

        private static string DigestOid(PdfDigitalSignatureDigestAlgorithm algorithm)
        {
            switch (algorithm)
            {
                case PdfDigitalSignatureDigestAlgorithm.Sha1: return "1.3.14.3.2.26";
                case PdfDigitalSignatureDigestAlgorithm.Sha384: return "2.16.840.1.101.3.4.2.2";
                case PdfDigitalSignatureDigestAlgorithm.Sha512: return "2.16.840.1.101.3.4.2.3";
                default: return "2.16.840.1.101.3.4.2.1";
            }
        }
    }
}
