/*
 * Reads an existing signature dictionary and exposes what it holds: the Contents hex string, its
 * decoded bytes, the signed byte ranges of the file, and the signer certificate and digest
 * algorithm found by walking the decoded ASN.1 tree. Certificate and SignatureDigestAlgorithm both
 * decode the Contents through DecodeSignature, then share GetSignerInfo to reach the single
 * signerInfo inside a PKCS#7 signedData structure. SaveSignedCopy and GetSignedBytes both rely on
 * GetByteRange, which validates the ByteRange array before any stream is read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.DigitalSignatures.Asn1;
using Mivoza.Pdf.NetStandard;

namespace Mivoza.Pdf.DigitalSignatures
{
    public class PdfComputedDigitalSignature : PdfBaseDigitalSignature
    {
        /// <summary>
        /// Wraps the given dictionary in an ActionStream with ViewMemory set to false; every other
        /// member reads its entries through RemoveIcon.
        /// </summary>
        internal PdfComputedDigitalSignature(PdfCosDictionary signatureDictionary)
        {
            RemoveIcon = new ActionStream(signatureDictionary);
            RemoveIcon.ViewMemory = false;
        }

        public PdfCosDictionary CosDictionary
        {
            get
            {
                return RemoveIcon;
            }
        }

        public override X509Certificate2 Certificate
        {
            get
            {
                // Only a non-null result is cached, so if no signer certificate is found every
                // later get decodes the Contents again.
                if (certificate == null)
                {
                    Asn1Object[] objects = DecodeSignature();
                    certificate = GetSignerCertificate(objects);
                }
                return certificate;
            }
        }

        public override PdfDigitalSignatureDigestAlgorithm SignatureDigestAlgorithm
        {
            get
            {
                // The default enum value marks the value as not yet read, so a result equal to
                // that default is decoded again on the next get.
                if (digestAlgorithm == default(PdfDigitalSignatureDigestAlgorithm))
                {
                    Asn1Object[] objects = DecodeSignature();
                    digestAlgorithm = GetDigestAlgorithm(objects);
                }
                return digestAlgorithm;
            }
        }

        public string GetRawSignatureData()
        {
            string rawData = null;
            // Returns null when Contents is missing or is not a raw string; the value keeps its
            // delimiters, which GetSignatureData checks for and strips.
            PdfCosRawString contents = RemoveIcon[PdfNames.Contents] as PdfCosRawString;
            if (contents != null)
            {
                rawData = contents.Value;
            }
            return rawData;
        }

        public byte[] GetSignatureData()
        {
            byte[] data = null;
            string hex = GetRawSignatureData();
            if (hex != null)
            {
                // Only a string wrapped in angle brackets is decoded; any other form yields null.
                // Example: "<0A1F>" becomes "0A1F", giving a 2-byte array holding 0x0A and 0x1F.
                if (hex.StartsWith("<"))
                {
                    if (hex.EndsWith(">"))
                    {
                        hex = hex.Substring(1, hex.Length - 2);
                        // Integer division drops a trailing odd hex digit from the byte count.
                        data = new byte[hex.Length / 2];
                        byte value = 0;
                        for (int i = 0; i < data.Length; i++)
                        {
                            byte.TryParse(hex.Substring(2 * i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value);
                            data[i] = value;
                        }
                    }
                }
            }
            return data;
        }

        public void SaveSignedCopy(Stream signedFile, Stream output)
        {
            long[] byteRange = GetByteRange();
            // One buffer is reused by every CopyRange call in this method.
            byte[] buffer = new byte[65536];
            // With exactly two ranges, the raw Contents string is passed with output to
            // StreamSite.CheckActivator between the copies of the first and second range; any
            // other even count copies the ranges back to back.
            if (byteRange.Length == 4)
            {
                CopyRange(signedFile, byteRange[0], byteRange[1], output, buffer);
                string rawSignature = GetRawSignatureData();
                if (rawSignature != null)
                {
                    StreamSite.CheckActivator(output, rawSignature);
                }
                CopyRange(signedFile, byteRange[2], byteRange[3], output, buffer);
                return;
            }
            for (int i = 0; i < byteRange.Length; i += 2)
            {
                CopyRange(signedFile, byteRange[i], byteRange[i + 1], output, buffer);
            }
        }

        public byte[] GetSignedBytes(Stream signedFile)
        {
            long[] byteRange = GetByteRange();
            // ToolbarInfo receives the whole stream and the validated ranges, and SearchBuilder
            // produces the returned bytes.
            ToolbarInfo signedContent = new ToolbarInfo(signedFile, byteRange);
            return signedContent.SearchBuilder();
        }

        public Asn1Object[] DecodeSignature()
        {
            Asn1Object[] objects = null;
            byte[] data = GetSignatureData();
            if (data != null)
            {
                // GenerateEmulator turns the bytes into tokens and BatchBuildConnection fills
                // decoded from them; null data gives a null result, which the certificate and
                // digest readers treat as nothing found.
                List<ActionResolver> tokens = AssistantEventArgs.GenerateEmulator(data, 999);
                List<Asn1Object> decoded = new List<Asn1Object>();
                AssistantEventArgs.BatchBuildConnection(tokens, decoded);
                objects = decoded.ToArray();
            }
            return objects;
        }

        private long[] GetByteRange()
        {
            // Throws InvalidOperationException when ByteRange is absent, empty or of odd length,
            // so callers only see offset and length pairs. Example: [0 840 960 500] gives bytes 0
            // to 839 and 960 to 1459.
            PdfCosArray byteRangeArray = RemoveIcon[PdfNames.ByteRange] as PdfCosArray;
            if (byteRangeArray == null)
            {
                throw new InvalidOperationException("ByteRange entry is missing from the signature dictionary");
            }
            int[] values = byteRangeArray.AllocateReference();
            if (values.Length == 0)
            {
                throw new InvalidOperationException("ByteRange entry is empty");
            }
            if (values.Length % 2 == 1)
            {
                throw new InvalidOperationException("ByteRange entry has an invalid number of elements");
            }
            // The int values are widened to long to match the Stream offsets used by CopyRange.
            long[] byteRange = new long[values.Length];
            for (int i = 0; i < byteRange.Length; i++)
            {
                byteRange[i] = values[i];
            }
            return byteRange;
        }

        private void CopyRange(Stream source, long offset, long length, Stream destination, byte[] buffer)
        {
            // Reads at most the buffer size per pass; once length reaches 0, Math.Min asks for 0
            // bytes, Read returns 0 and the loop ends, as it also does at end of stream. Example:
            // length 100000 with a 65536-byte buffer reads 65536, then 34464, then stops.
            source.Position = offset;
            int bytesRead = source.Read(buffer, 0, Math.Min((int)length, buffer.Length));
            while (bytesRead > 0)
            {
                destination.Write(buffer, 0, bytesRead);
                length -= bytesRead;
                bytesRead = source.Read(buffer, 0, Math.Min((int)length, buffer.Length));
            }
        }

        private X509Certificate2 GetSignerCertificate(Asn1Object[] objects)
        {
            if (objects == null || objects.Length == 0)
            {
                return null;
            }
            // Only the first decoded top-level object is examined; anything other than a sequence
            // there becomes null, for which GetSignerInfo returns null.
            return FindSignerCertificate(objects[0] as Asn1Sequence);
        }

        private Asn1Sequence GetSignerInfo(Asn1Sequence contentInfo, out Asn1Sequence signedData)
        {
            // signedData is reported through the out parameter only once the content type and
            // wrapper checks below pass; every early exit leaves it null.
            signedData = null;
            if (contentInfo == null || contentInfo.Count == 0)
            {
                return null;
            }
            Asn1ObjectIdentifier contentType = contentInfo[0] as Asn1ObjectIdentifier;
            if (contentType == null)
            {
                return null;
            }
            // Element 0 must be the signedData content type OID; element 1 must be a
            // context-specific sequence with IncreaseDrive 0 whose first child is signedData.
            if (contentType.Value != "1.2.840.113549.1.7.2")
            {
                return null;
            }
            Asn1ContextSpecificSequence content = contentInfo[1] as Asn1ContextSpecificSequence;
            if (content == null || content.IncreaseDrive != 0)
            {
                return null;
            }
            signedData = content[0] as Asn1Sequence;
            if (signedData == null || signedData.Count < 4)
            {
                return null;
            }
            // signerInfos is taken as the last element of signedData and must hold exactly one
            // entry, so data with several signers yields null.
            Asn1Set signerInfos = signedData[signedData.Count - 1] as Asn1Set;
            if (signerInfos == null || signerInfos.Count != 1)
            {
                return null;
            }
            Asn1Sequence signerInfo = signerInfos[0] as Asn1Sequence;
            // A signerInfo with fewer than 5 or more than 7 elements is rejected.
            if (signerInfo == null || signerInfo.Count < 5 || signerInfo.Count > 7)
            {
                return null;
            }
            return signerInfo;
        }

        private X509Certificate2 FindSignerCertificate(Asn1Sequence contentInfo)
        {
            X509Certificate2 signerCertificate = null;
            Asn1Sequence signedData;
            Asn1Sequence signerInfo = GetSignerInfo(contentInfo, out signedData);
            if (signerInfo == null)
            {
                return null;
            }
            // Element 1 of signerInfo identifies the signer. The context-specific form is never
            // searched, so it always ends with a null certificate; only the issuer-and-serial
            // sequence leads to the lookup below.
            Asn1ContextSpecificSequence keyIdentifier = signerInfo[1] as Asn1ContextSpecificSequence;
            if (keyIdentifier != null)
            {
                if (keyIdentifier.IncreaseDrive != 0)
                {
                    return null;
                }
            }
            else
            {
                Asn1Sequence issuerAndSerial = signerInfo[1] as Asn1Sequence;
                if (issuerAndSerial == null || issuerAndSerial.Count != 2)
                {
                    return null;
                }
                Asn1Integer serialNumber = issuerAndSerial[1] as Asn1Integer;
                if (serialNumber == null)
                {
                    return null;
                }
                // The certificate set is read by fixed position as signedData element 3 and must
                // be context-specific with IncreaseDrive 0.
                Asn1ContextSpecificSequence certificates = signedData[3] as Asn1ContextSpecificSequence;
                if (certificates == null || certificates.IncreaseDrive != 0)
                {
                    return null;
                }
                // Only the serial number is compared; the first certificate whose tbsCertificate
                // element 1 equals it is built from candidate.SplitPackage(), and the search stops
                // there.
                for (int i = 0; i < certificates.Count; i++)
                {
                    Asn1Sequence candidate = certificates[i] as Asn1Sequence;
                    if (candidate != null && candidate.Count > 0)
                    {
                        Asn1Sequence tbsCertificate = candidate[0] as Asn1Sequence;
                        if (tbsCertificate != null)
                        {
                            Asn1Integer candidateSerial = tbsCertificate[1] as Asn1Integer;
                            if (candidateSerial != null)
                            {
                                if (serialNumber.Equals(candidateSerial))
                                {
                                    signerCertificate = new X509Certificate2(candidate.SplitPackage());
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return signerCertificate;
        }

        private PdfDigitalSignatureDigestAlgorithm GetDigestAlgorithm(Asn1Object[] objects)
        {
            if (objects == null || objects.Length == 0)
            {
                return PdfDigitalSignatureDigestAlgorithm.Unknown;
            }
            return ReadDigestAlgorithm(objects[0] as Asn1Sequence);
        }

        private PdfDigitalSignatureDigestAlgorithm ReadDigestAlgorithm(Asn1Sequence contentInfo)
        {
            PdfDigitalSignatureDigestAlgorithm algorithm = PdfDigitalSignatureDigestAlgorithm.Unknown;
            Asn1Sequence signedData;
            Asn1Sequence signerInfo = GetSignerInfo(contentInfo, out signedData);
            if (signerInfo == null)
            {
                return algorithm;
            }
            // Element 2 of signerInfo must be a two-element identifier whose first element is the
            // algorithm OID.
            Asn1Sequence digestAlgorithmId = signerInfo[2] as Asn1Sequence;
            if (digestAlgorithmId == null || digestAlgorithmId.Count != 2)
            {
                return algorithm;
            }
            Asn1ObjectIdentifier oid = digestAlgorithmId[0] as Asn1ObjectIdentifier;
            if (oid == null)
            {
                return algorithm;
            }
            // OIDs not listed leave the result at Unknown.
            switch (oid.Value)
            {
                case "1.3.14.3.2.26":
                    algorithm = PdfDigitalSignatureDigestAlgorithm.Sha1;
                    break;
                case "2.16.840.1.101.3.4.2.1":
                    algorithm = PdfDigitalSignatureDigestAlgorithm.Sha256;
                    break;
                case "2.16.840.1.101.3.4.2.2":
                    algorithm = PdfDigitalSignatureDigestAlgorithm.Sha384;
                    break;
                case "2.16.840.1.101.3.4.2.3":
                    algorithm = PdfDigitalSignatureDigestAlgorithm.Sha512;
                    break;
            }
            return algorithm;
        }
    }
}
