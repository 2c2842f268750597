// Missing from the tree; written from its callers. Universal tag numbers of ASN.1; context and
// other classes keep their whole identifier byte.
namespace Mivoza.Pdf.DigitalSignatures.Asn1;

public enum Asn1Tag
{
    Integer = 2,
    BitString = 3,
    OctetString = 4,
    Null = 5,
    ObjectIdentifier = 6,
    Sequence = 16,
    Set = 17,
}
