// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.DigitalSignatures.Asn1;

public class Asn1ObjectIdentifier : Asn1Object
{
    internal Asn1ObjectIdentifier(string value)
    {
        tag = Asn1Tag.ObjectIdentifier;
        Value = value;
    }

    /// <summary>
    /// Dotted form, e.g. 1.2.840.113549.1.7.2.
    /// </summary>
    public string Value { get; }
}
