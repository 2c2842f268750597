// Missing from the tree; written from its callers.
namespace Mivoza.Pdf.DigitalSignatures.Asn1;

public class Asn1Set : Asn1Sequence
{
    internal Asn1Set()
    {
        tag = Asn1Tag.Set;
    }
}
