// Missing from the tree; written from its callers (Asn1EncodedData, PdfComputedDigitalSignature).
namespace Mivoza.Pdf.DigitalSignatures.Asn1;

/// <summary>
/// A decoded ASN.1 value with its encoding.
/// </summary>
public abstract class Asn1Object
{
    internal Asn1Tag tag;
    internal byte[] derEncoded;
    internal bool isObjectEncoded;

    public Asn1Tag Tag => tag;

    /// <summary>
    /// The whole encoding, tag and length included.
    /// </summary>
    internal byte[] SplitPackage() => derEncoded;

    /// <summary>
    /// Length of the encoding.
    /// </summary>
    internal virtual int BatchBuildConnection() => derEncoded == null ? 0 : derEncoded.Length;
}
